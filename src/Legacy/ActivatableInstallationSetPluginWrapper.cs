/*
 * Adapts a legacy installation set that may support activation to the current IActivate and
 * IActivateDynamic interfaces. The constructor probes the wrapped object once for each legacy
 * interface and keeps each result, which may be null. Every member forwards to the probed object
 * when it is present. Otherwise it returns a fixed default: active, null file associations and
 * automation servers, no start menu entry, not user-deactivatable, and activation and deactivation
 * allowed, with Activate and Deactivate doing nothing.
 */
using torneTec.SessionManager.Interfaces.Plugins;
using System.Collections.Generic;

namespace torneTec.SessionManager.Legacy
{
    internal class ActivatableInstallationSetPluginWrapper : InstallationSetPluginWrapper, IActivate, IActivateDynamic
    {
        private torneTec.SessionManagerInterfaces.Plugins.IActivate activateSupport;
        private torneTec.SessionManagerInterfaces.Plugins.IActivateDynamic activateDynamicSupport;

        internal ActivatableInstallationSetPluginWrapper(torneTec.SessionManagerInterfaces.Plugins.IInstallationSet wrappedItem)
            : base(wrappedItem)
        {
            // Each cast yields null when the legacy object lacks that interface, so the two
            // supports are independent and either may be missing.
            this.activateSupport = wrappedItem as torneTec.SessionManagerInterfaces.Plugins.IActivate;
            this.activateDynamicSupport = wrappedItem as torneTec.SessionManagerInterfaces.Plugins.IActivateDynamic;
        }

        bool IActivate.IsActive
        {
            get
            {
                // An object without legacy activation support counts as active.
                return this.activateSupport == null ? true : this.activateSupport.IsActive;
            }
        }

        IEnumerable<string> IActivate.FileAssociations
        {
            get
            {
                return this.activateSupport == null ? null : this.activateSupport.FileAssociations;
            }
        }

        bool IActivate.StartMenuEntry
        {
            get
            {
                return this.activateSupport == null ? false : this.activateSupport.StartMenuEntry;
            }
        }

        IEnumerable<string> IActivate.DefaultAutomationServer
        {
            get
            {
                return this.activateSupport == null ? null : this.activateSupport.DefaultAutomationServer;
            }
        }

        bool IActivate.CanUserDeactivate
        {
            get
            {
                return this.activateSupport == null ? false : this.activateSupport.CanUserDeactivate;
            }
        }

        void IActivate.Activate()
        {
            if (this.activateSupport != null)
            {
                this.activateSupport.Activate();
            }
        }

        void IActivate.Deactivate()
        {
            if (this.activateSupport != null)
            {
                this.activateSupport.Deactivate();
            }
        }

        /// <summary>
        /// Without dynamic support, activation and deactivation are reported as possible at any
        /// time.
        /// </summary>
        bool IActivateDynamic.CanActivate()
        {
            return this.activateDynamicSupport == null ? true : this.activateDynamicSupport.CanActivate();
        }

        bool IActivateDynamic.CanDeactivate()
        {
            return this.activateDynamicSupport == null ? true : this.activateDynamicSupport.CanDeactivate();
        }
    }
}
