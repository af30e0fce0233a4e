/*
 * Extends the activation wrapper with a factory reset that forwards to the legacy object.
 */
using torneTec.SessionManager.Interfaces.Plugins;

namespace torneTec.SessionManager.Legacy
{
    internal class RestorableInstallationSetPluginWrapper : ActivatableInstallationSetPluginWrapper, IRestoreToFactorySettings
    {
        internal RestorableInstallationSetPluginWrapper(torneTec.SessionManagerInterfaces.Plugins.IInstallationSet wrappedItem)
            : base(wrappedItem)
        {
        }

        /// <summary>
        /// The cast throws if the legacy object lacks the reset interface; the factory only builds
        /// this wrapper when it is present.
        /// </summary>
        void IRestoreToFactorySettings.Reset()
        {
            ((torneTec.SessionManagerInterfaces.Plugins.IRestoreToFactorySettings)this.WrappedItem).Reset();
        }
    }
}
