namespace torneTec.SessionManager.TornetecClassicPlugin
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;
    using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

    /// <summary>
    /// Representation of the RCP & HIL products.
    /// </summary>
    internal class ClassicProduct : IProduct, IMatlabDependentProduct
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">The installation set containing this product.</param>
        internal ClassicProduct(ClassicInstallationSet owner)
        {
            this.Owner = owner;
        }

        #region Properties
        
        /// <summary>
        /// Gets a reference to the owner installation set.
        /// </summary>
        private ClassicInstallationSet Owner { get; set; }

        #endregion

        #region IProduct Members

        /// <summary>
        /// Gets a value indicating whether the product is able to start.
        /// </summary>
        public IProductStartupInfo CanStart
        {
            // A new startup info is built per read from the owner's current IsActive, so only
            // products of the active set can start.
            get { return new ClassicStartupInfo(this.Owner.IsActive); }
        }

        /// <summary>
        /// Returns information about the product.
        /// </summary>
        /// <param name="query">A data type that can request either dynamic or static information for this product. Not necessarily the same as <see cref="IProduct.GetInformation"/>.</param>
        /// <returns>An object containing more information about this product.</returns>
        public object GetInformation(object query)
        {
            // This product provides no information
            return null;
        }

        /// <summary>
        /// Returns false because the concept does not apply here since all version specific properties are properly encapsulated.
        /// </summary>
        public bool IsRunning
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the product's configuration folder.
        /// The concept of RCP & HIL requires a special plugin to handle configuration for licensing of RCP & HIL Products.
        /// The RCP & HIL plugin will implement this interface if it supports configurations done by parameter files in
        /// the installation directories.
        /// </summary>
        /// <returns>The product's configuration folder.</returns>
        public string GetProductConfigurationFolder()
        {
            // map the version to the configuration folder
            string configurationDir = string.Empty;

            // the preference is the 2009 matlab integration directory not vendor path -> has to be added because of internal reason -> for example the Matlab Toolbox cannot be found
            string integrationDir9 = this.Owner.InstallationSetRoot + Constants.ClassicMatlabIntegrationPath;
            // Missing folders become empty so they are left out of the result.
            if (!Directory.Exists(integrationDir9))
            {
                integrationDir9 = string.Empty;
            }

            // the preference is the 2009 matlab integration directory not vendor path -> has to be added
            string integrationDir10 = this.Owner.InstallationSetRoot + Constants.RtiMatlabIntegrationPath;
            if (Directory.Exists(integrationDir10))
            {
                if (string.IsNullOrEmpty(integrationDir9))
                {
                    integrationDir9 = integrationDir10;
                }
                else
                {
                    // Result is a semicolon-separated path list, for example "root\a;root\b"; the
                    // first part is left out when it does not exist.
                    integrationDir9 = integrationDir9 + ";" + integrationDir10;
                }
            }

            // keep version 7.1  cmd.exe com server dependency
            string xmlFile = this.Owner.InstallationSetRoot + Constants.RelativeInstallationSetInstanceXmlPath;
            // Installation paths are built by string concatenation, so the constants must begin
            // with a separator.
            if (File.Exists(xmlFile))
            {
                // look for MLCon
                try
                {
                    // Throws when the file or its Version attribute is missing; the catch logs it
                    // and the integration directories found so far are still returned.
                    string[] versionParts = XElement.Load(xmlFile).Attribute("Version").Value.Split('.');
                    if (versionParts.Length >= 2)
                    {
                        // DS790
                        if ((versionParts[0] == "7") && (versionParts[1] == "1"))
                        {
                            configurationDir = "2.2";
                        }
                        else if ((versionParts[0] == "7") && (versionParts[1] == "2"))
                        {
                            // DS1006
                            configurationDir = "2.2";
                        }
                    }

                    if (!string.IsNullOrEmpty(configurationDir))
                    {
                        string mlconDir = @"\torneTec\MLCon\" + configurationDir + @"\bin\Config";
                        // Always looks in the x86 common files folder, whatever the process
                        // bitness.
                        string x86ConfigDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + mlconDir;
                        if (Directory.Exists(x86ConfigDir))
                        {
                            // When no integration directory exists, the result starts with a
                            // semicolon, for example ";C:\...\Config".
                            integrationDir9 = integrationDir9 + ";" + x86ConfigDir;
                        }
                    }
                }
                catch (Exception e)
                {
                    SessionManagerLogging.WriteErrorLogEntry(e.Message);
                }
            }

            // May be an empty string when none of the folders exist.
            return integrationDir9;
        }

        #endregion
    }
}
