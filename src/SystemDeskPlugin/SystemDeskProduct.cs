namespace torneTec.SessionManager.SystemDeskPlugin
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;
    using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

    /// <summary>
    /// Implementation of the SystemDesk Product plugin.
    /// </summary>
    internal class SystemDeskProduct : IProduct, IActivate
    {
        /// <summary>
        /// Path to the SystemDesk executable file.
        /// </summary>
        private readonly string systemDeskExe;

        /// <summary>
        /// The installation set version.
        /// </summary>
        private readonly string version;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskProduct"/> class.
        /// </summary>
        /// <param name="rootDir">Installation set root directory.</param>
        /// <param name="version">Installation set version.</param>
        internal SystemDeskProduct(string rootDir, string version)
        {
            this.version = version;
            // The executable is always expected at Bin\SystemDesk.exe under the root directory
            // passed in.
            string binFolder = Path.Combine(rootDir, "Bin");
            this.systemDeskExe = Path.Combine(binFolder, "SystemDesk.exe");
        }

        /// <summary>
        /// Gets the installation set version.
        /// </summary>
        private string Version
        {
            get { return this.version; }
        }

        /// <summary>
        /// Gets the SystemDesk executable file name.
        /// </summary>
        private string SystemDeskExe
        {
            get { return this.systemDeskExe; }
        }

        /// <summary>
        /// Read the registry and gets the path to the current active SystemDesk version.
        /// </summary>
        /// <returns>Path to active SystemDesk version, string.empty otherwise.</returns>
        private string GetActiveSystemDeskPath()
        {
            // The active version is the one whose COM class is registered for the
            // SystemDesk.Application ProgID; the ProgID's CLSID default value leads to the
            // LocalServer32 entry.
            using RegistryKey rootKey =
                Registry.ClassesRoot.OpenSubKey("SystemDesk.Application\\CLSID");

            // if there is no key
            if (rootKey == null)
            {
                // Empty result makes IsActive false because the executable path is never empty.
                return string.Empty;
            }

            // get guid to active server
            string guidActiveServer = (string)rootKey.GetValue(string.Empty);

            // go to server
            string serverKeyName = string.Format("CLSID\\{0}\\LocalServer32", guidActiveServer);

            // server key
            using RegistryKey serverKey = Registry.ClassesRoot.OpenSubKey(serverKeyName);

            // if there is no key
            if (serverKey == null)
            {
                return string.Empty;
            }

            // IsActive compares this text with the exe path ignoring case only, so a registered
            // value that is quoted or carries arguments does not count as active.
            return (string)serverKey.GetValue(string.Empty);
        }

        /// <summary>
        /// See <see cref="IProduct.CanStart"/>.
        /// </summary>
        public IProductStartupInfo CanStart
        {
            // Null means this product supplies no startup check.
            get { return null; }
        }

        /// <summary>
        /// See <see cref="IProduct.GetInformation"/>.
        /// </summary>
        /// <param name="query">See <see cref="IProduct.GetInformation"/>.</param>
        /// <returns>See <see cref="IProduct.GetInformation"/> - this plugin does not provide any information.</returns>
        public object GetInformation(object query)
        {
            // This plugin provides no information
            return null;
        }

        /// <summary>
        /// See <see cref="IProduct.IsRunning"/>.
        /// </summary>
        public bool IsRunning
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="IActivate.Activate"/>.
        /// </summary>
        public void Activate()
        {
            // Registration is done by the executable itself; waiting keeps Activate synchronous so
            // IsActive read afterwards sees the new registry state.
            using Process process = Process.Start(this.SystemDeskExe, "-register");
            if (process != null)
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// See <see cref="IActivate.CanUserDeactivate"/>.
        /// </summary>
        public bool CanUserDeactivate
        {
            get { return true; }
        }

        /// <summary>
        /// See <see cref="IActivate.Deactivate"/>.
        /// </summary>
        public void Deactivate()
        {
            // Same blocking behaviour as Activate so the unregister is finished before the call
            // returns.
            using Process process = Process.Start(this.SystemDeskExe, "-unregister");
            if (process != null)
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// See <see cref="IActivate.DefaultAutomationServer"/>.
        /// </summary>
        public IEnumerable<string> DefaultAutomationServer
        {
            // Must match the ProgID read in GetActiveSystemDeskPath.
            get { yield return "SystemDesk.Application"; }
        }

        /// <summary>
        /// See <see cref="IActivate.FileAssociations"/>.
        /// </summary>
        public IEnumerable<string> FileAssociations
        {
            get { yield return ".sdp"; }
        }

        /// <summary>
        /// See <see cref="IActivate.IsActive"/>.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.SystemDeskExe.Equals(this.GetActiveSystemDeskPath(), System.StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// See <see cref="IActivate.StartMenuEntry"/>.
        /// </summary>
        public bool StartMenuEntry
        {
            get { return false; }
        }
    }
}
