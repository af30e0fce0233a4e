namespace torneTec.SessionManager.TornetecClassicPlugin
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.Win32;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;
    using IInstallationSet = torneTec.SessionManagerInterfaces.Plugins.IInstallationSet;
    using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

    /// <summary>
    /// The class encapsulates basic properties and methods of an RCP & HIL installation set.
    /// </summary>
    internal class ClassicInstallationSet : IInstallationSet, IActivate
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="installationSetRootFolder">The root directory of this installation set.</param>
        /// <param name="setKey">Path to the registry key of this installation set.</param>
        internal ClassicInstallationSet(string installationSetRootFolder, RegistryKey setKey)
        {
            this.InstallationSetRoot = installationSetRootFolder;
            // The key is wrapped in double quotes so its path, which can hold spaces, stays one
            // argument when appended to the installation manager command line.
            this.InstallationSetRegKey = string.Format("\"{0}\"", setKey);
        }

        /// <summary>
        /// Gets or sets the directory to which Classic torneTec RTI & RTI-MP is installed.
        /// </summary>
        internal String InstallationSetRoot
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the root key in the registry where the RCP & HIL installation resides.
        /// </summary>
        internal string InstallationSetRegKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the installation manager of RCP & HIL is installed.
        /// </summary>
        protected bool ClassicInstallationManagerInstalled
        {
            get
            {
                bool toolInstalled = false;
                // Each read checks the file system again and logs an error when the manager is
                // missing, so every skipped operation leaves a log entry.
                if (File.Exists(Constants.ClassicInstallationManagerPath))
                {
                    toolInstalled = true;
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry("Installation Manager for TORNETEC_ROOT based installations is missing.");
                }

                return toolInstalled;
            }
        }

        #region IInstallationSet Members

        public IEnumerable<ICustomConfigurator> CustomConfigurations
        {
            // Returns null, not an empty sequence, so callers must check for null.
            get { return null; }
        }

        #endregion

        #region IActivate Members

        public bool CanUserDeactivate
        {
            // Only the active set can be deactivated by the user.
            get { return this.IsActive; }
        }

        public IEnumerable<string> DefaultAutomationServer
        {
            get { return new List<string>(); }
        }

        public IEnumerable<string> FileAssociations
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// Gets a value indicating whether this installation set is the active installation set.
        /// </summary>
        public bool IsActive
        {
            // Nothing in this class sets IsActive; it is assigned from outside through the
            // internal setter and is not refreshed by Activate or Deactivate.
            get;
            internal set;
        }

        public bool StartMenuEntry
        {
            get { return true; }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Returns information to an installation set.
        /// </summary>
        /// <param name="query">The data type that is interpreted by this plugin for returning information. Not necessarily the same as <see cref="IInstallationSet.GetInformation"/>.</param>
        /// <returns>An object providing more information on this install, e.g. an XmlDocument containing the license information.</returns>
        public object GetInformation(object query)
        {
            // This plugin provides no information
            return null;
        }

        /// <summary>
        /// Returns a product belonging to this installation set.
        /// </summary>
        /// <param name="uniqueProductName">The unique name of the requested product within the installation set.</param>
        /// <returns>The requested product.</returns>
        public IProduct GetProduct(string uniqueProductName)
        {
            // The product name is ignored and a new product is returned on each call, all bound to
            // this set.
            return new ClassicProduct(this);
        }

        /// <summary>
        /// Initializes this plugin instance.
        /// </summary>
        /// <param name="sessionManager">The session manager being loaded right now.</param>
        public void InitPlugin(ISessionManager sessionManager)
        {
            // This installation set does not need special initialization.
        }

        /// <summary>
        /// Sets this installation set as the active installation set.
        /// </summary>
        public void Activate()
        {
            // When the manager is missing this does nothing and reports no failure to the caller.
            if (this.ClassicInstallationManagerInstalled)
            {
                // Silent run using the response file; the activate switch is followed directly by
                // the quoted registry key.
                string commandArgs = string.Format(Constants.ImCommandLineActivate, Constants.ClassicInstallationManagerIssPath);

                // Installations will be set to active with the help of the classic installation manager.
                using Process process = Process.Start(Constants.ClassicInstallationManagerPath, commandArgs + this.InstallationSetRegKey);
                if (process != null)
                {
                    // Blocks until the manager exits so the change is complete before returning;
                    // the exit code is not checked.
                    process.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Deactivates this installation set, setting the active installation set to the factory default.
        /// </summary>
        public void Deactivate()
        {
            if (this.ClassicInstallationManagerInstalled)
            {
                // Deactivation names no key, so it acts on the active installation rather than on
                // this set specifically.
                string commandArgs = string.Format(Constants.ImCommandLineDeactivate, Constants.ClassicInstallationManagerIssPath);

                // Installations will be deactivated with the help of the classic installation manager.
                using Process process = Process.Start(Constants.ClassicInstallationManagerPath, commandArgs);
                if (process != null)
                {
                    process.WaitForExit();
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Implementation of the classic installation set before DS2011B.
    /// </summary>
    internal class ClassicInstallationSetBefore2011B : ClassicInstallationSet, IRemovable, IRestoreToFactorySettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicInstallationSetBefore2011B"/> class.
        /// </summary>
        /// <param name="installationSetRootFolder">The root directory of the installation set.</param>
        /// <param name="setKey">Path to the setting in registry.</param>
        public ClassicInstallationSetBefore2011B(string installationSetRootFolder, RegistryKey setKey)
            : base(installationSetRootFolder, setKey)
        {
        }

        #region IRemovable Members

        /// <summary>
        /// The installer infrastructure allows for the removal of installation sets.
        /// This method is called if the control should remove itself from the registry.
        /// </summary>
        public void Remove()
        {
            // Removal also does nothing when the manager is missing.
            if (this.ClassicInstallationManagerInstalled)
            {
                // UNINSTALL the install passed as path in registry format
                string commandArgs = String.Format(Constants.ImCommandLineRemove, Constants.ClassicInstallationManagerIssPath);

                // Installations will be removed with the help of the classic installation manager.
                using Process process = Process.Start(Constants.ClassicInstallationManagerPath, commandArgs + this.InstallationSetRegKey);
                if (process != null)
                {
                    process.WaitForExit();
                }
            }
        }

        #endregion

        #region IRestoreToFactorySettings Members

        /// <summary>
        /// Restore to factory default setting.
        /// </summary>
        public void Reset()
        {
            if (this.ClassicInstallationManagerInstalled)
            {
                // Reset, like Deactivate, passes no key and acts on all sets.
                string commandArgs = string.Format(Constants.ImCommandLineDefaultSettings, Constants.ClassicInstallationManagerIssPath);

                // Installations will be reset to the default factory setting with the help of the classic installation manager.
                using Process process = Process.Start(Constants.ClassicInstallationManagerPath, commandArgs);
                if (process != null)
                {
                    process.WaitForExit();
                }
            }
        }

        #endregion
    }
}
