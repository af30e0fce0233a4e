namespace torneTec.SessionManager.SystemDeskPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;
    using IInstallationSet = torneTec.SessionManagerInterfaces.Plugins.IInstallationSet;
    using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

    /// <summary>
    /// Implementation of the SystemDesk InstallationSet plugin.
    /// </summary>
    internal class SystemDeskInstallationSet : IInstallationSet, IActivate
    {
        /// <summary>
        /// A reference to the SystemDesk product.
        /// </summary>
        private SystemDeskProduct systemDeskProduct;

        /// <summary>
        /// The installation set root directory.
        /// </summary>
        private readonly string rootDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskInstallationSet"/> class.
        /// </summary>
        /// <param name="rootDirectory">The root directory of the installation set.</param>
        public SystemDeskInstallationSet(string rootDirectory)
        {
            this.rootDirectory = rootDirectory;
        }

        /// <summary>
        /// See <see cref="IActivate.Activate"/>.
        /// </summary>
        void IActivate.Activate()
        {
            // systemDeskProduct is created only in InitPlugin, so every IActivate member throws
            // until InitPlugin has run.
            this.systemDeskProduct.Activate();
        }

        /// <summary>
        /// See <see cref="IActivate.CanUserDeactivate"/>.
        /// </summary>
        bool IActivate.CanUserDeactivate
        {
            get { return this.systemDeskProduct.CanUserDeactivate; }
        }

        /// <summary>
        /// See <see cref="IActivate.Deactivate"/>.
        /// </summary>
        void IActivate.Deactivate()
        {
            this.systemDeskProduct.Deactivate();
        }

        /// <summary>
        /// See <see cref="IActivate.DefaultAutomationServer"/>.
        /// </summary>
        IEnumerable<string> IActivate.DefaultAutomationServer
        {
            get { return this.systemDeskProduct.DefaultAutomationServer; }
        }

        /// <summary>
        /// See <see cref="IActivate.FileAssociations"/>.
        /// </summary>
        IEnumerable<string> IActivate.FileAssociations
        {
            get { return this.systemDeskProduct.FileAssociations; }
        }

        /// <summary>
        /// See <see cref="IActivate.IsActive"/>.
        /// </summary>
        bool IActivate.IsActive
        {
            get { return this.systemDeskProduct.IsActive; }
        }

        /// <summary>
        /// See <see cref="IActivate.StartMenuEntry"/>.
        /// </summary>
        bool IActivate.StartMenuEntry
        {
            get { return this.systemDeskProduct.StartMenuEntry; }
        }

        /// <summary>
        /// See <see cref="IInstallationSet.CustomConfigurations"/>.
        /// </summary>
        IEnumerable<ICustomConfigurator> IInstallationSet.CustomConfigurations
        {
            // no custom configurators for SystemDesk InstallationSet
            get { yield break; }
        }

        /// <summary>
        /// See <see cref="IInstallationSet.GetInformation"/>.
        /// </summary>
        /// <param name="query">See <see cref="IInstallationSet.GetInformation"/>.</param>
        /// <returns>See <see cref="IInstallationSet.GetInformation"/> - this plugin does not provide any information.</returns>
        object IInstallationSet.GetInformation(object query)
        {
            // This plugin provides no information
            return null;
        }

        /// <summary>
        /// See <see cref="IInstallationSet.GetProduct"/>.
        /// </summary>
        /// <param name="uniqueProductName">THe name of the product to access.</param>
        /// <returns>See <see cref="IInstallationSet.GetProduct"/>.</returns>
        IProduct IInstallationSet.GetProduct(string uniqueProductName)
        {
            // there is only one product within this installation set
            if ("SystemDesk".Equals(uniqueProductName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                // The product name comparison ignores case, so "systemdesk" also matches; any
                // other name yields null.
                return this.systemDeskProduct;
            }

            // Callers must handle null for every product name other than SystemDesk.
            return null;
        }

        /// <summary>
        /// See <see cref="IInstallationSet.InitPlugin"/>.
        /// </summary>
        /// <param name="sessionManager">See <see cref="IInstallationSet.InitPlugin"/>.</param>
        void IInstallationSet.InitPlugin(ISessionManager sessionManager)
        {
            // First throws if no registered installation set has this root directory, so
            // InitPlugin fails rather than leaving the product unset.
            torneTec.SessionManagerInterfaces.IInstallationSet installationSet =
                sessionManager.InstallationSets.First(
                        instSet => instSet.RootDirectory.ToLower() == this.rootDirectory.ToLower());

            // create vendor class hierarchie referencing!
            this.systemDeskProduct = new SystemDeskProduct(installationSet.RootDirectory, installationSet.Version);
        }
    }
}
