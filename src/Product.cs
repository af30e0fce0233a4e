/*
 * Represents one installed product of an InstallationSet and exposes its metadata, extensions and
 * encrypted archives through two parallel interface families plus the MATLAB config-path
 * interfaces. Most getters return stored fields. Running state, startup info, MATLAB dependency
 * and MATLAB folders are queried from the owner's installation-set plugin, which is looked up by
 * UniqueName on every access. Plugin exceptions are handed to the owner's LogPluginException, and
 * the caller gets a default value (false, the empty string or a DummyProductStartupInfo) instead.
 * Reading the encrypted archives through an interface first makes sure the owner's decryption API
 * is initialized.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Services;
using IProductPlugin = torneTec.SessionManager.Interfaces.Plugins.IProduct;
using IMatlabDependentProduct = torneTec.SessionManager.Interfaces.Plugins.IMatlabDependentProduct;

namespace torneTec.SessionManager
{
    #region Product

    /// <summary>
    /// Every member of IProduct and SessionManagerInterfaces.IProduct is implemented explicitly, so
    /// code holding the concrete type sees only the internal properties. Both interface views read
    /// the same fields, so they report the same values.
    /// </summary>
    internal class Product : IProduct, SessionManagerInterfaces.IProduct, IMatlabConfigPath, SessionManagerInterfaces.IMatlabConfigPath
    #region Methods

    {
        /// <summary>
        /// The owner is fixed here and has no other setter. It must be non-null because plugin
        /// lookups, exception logging and decryption setup all go through it.
        /// </summary>
        internal Product(InstallationSet owner)
        {
            this.Owner = owner;
        }

        /// <summary>
        /// Creates an extension whose Product back-reference points to this product and appends it
        /// to productExtensions. There is no duplicate check, so each call adds a new entry in call
        /// order.
        /// </summary>
        internal ProductExtension AddExtension()
        {
            ProductExtension newExtension = new ProductExtension
            {
                Product = this
            };

            productExtensions.Add(newExtension);
            return newExtension;
        }

        /// <summary>
        /// The archive receives this product through its constructor and is appended to
        /// encryptedArchives, which the EncryptedArchives views return later.
        /// </summary>
        internal EncryptedArchive AddEncryptedArchive()
        {
            var newArchive = new EncryptedArchive(this);
            encryptedArchives.Add(newArchive);
            return newArchive;
        }

        /// <summary>
        /// Returns UniqueName, so the result is null while no name has been assigned.
        /// </summary>
        public override string ToString()
        {
            return this.UniqueName;
        }

        #endregion

        #region Properties

        internal InstallationSet Owner
        {
            get { return this.owner; }
            private set { this.owner = value; }
        }

        /// <summary>
        /// Not cached: each read asks the owner's plugin for the product matching UniqueName.
        /// Returns null when the owner has no plugin or the lookup throws; that exception is logged
        /// and swallowed here. Callers therefore only need to catch exceptions thrown by the
        /// returned plugin's own members.
        /// </summary>
        private IProductPlugin PluginInterface
        {
            get
            {
                try
                {
                    if (this.Owner.InstallationSetPlugin != null)
                    {
                        return this.Owner.InstallationSetPlugin.GetProduct(this.UniqueName);
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.LogPluginException(ex);
                }

                // no plugin found
                return null;
            }
        }

        internal string UniqueName
        {
            get { return this.uniqueName; }
            set { this.uniqueName = value; }
        }

        internal string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        internal string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        internal string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        internal string RootDirectory
        {
            get { return this.rootDirectory; }
            set { this.rootDirectory = value; }
        }

        internal string Date
        {
            get { return this.date; }
            set { this.date = value; }
        }

        /// <summary>
        /// Hands out the backing list typed as IReadOnlyList, so callers of this property cannot
        /// add through it; new extensions go through AddExtension.
        /// </summary>
        internal IReadOnlyList<ProductExtension> ProductExtensions
        {
            get { return productExtensions; }
        }

        internal string User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        internal int MajorVersion
        {
            get { return this.majorVersion; }
            set { this.majorVersion = value; }
        }

        internal int MinorVersion
        {
            get { return this.minorVersion; }
            set { this.minorVersion = value; }
        }

        internal int MaintenanceVersion
        {
            get { return this.maintenanceVersion; }
            set { this.maintenanceVersion = value; }
        }

        internal int BuildVersion
        {
            get { return this.buildVersion; }
            set { this.buildVersion = value; }
        }

        internal string Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        internal bool Hidden
        {
            get { return this.hidden; }
            set { this.hidden = value; }
        }

        /// <summary>
        /// Unlike ProductExtensions, this returns the mutable list itself. Reading it here skips
        /// the decryption-API initialization that the interface views perform.
        /// </summary>
        internal List<EncryptedArchive> EncryptedArchives
        {
            get { return this.encryptedArchives; }
        }

        /// <summary>
        /// Forwards to the explicit IProduct.CanStart, so internal callers get the same fallback to
        /// DummyProductStartupInfo.
        /// </summary>
        internal IProductStartupInfo CanStart
        {
            get { return ((IProduct)this).CanStart; }
        }

        #endregion

        #region IProduct Members

        string IProduct.InstallationDate
        {
            get { return this.Date; }
        }

        /// <summary>
        /// The read-only list converts to an IEnumerable of the interface type through covariance,
        /// because ProductExtension implements Interfaces.IProductExtension. The same list object
        /// is returned.
        /// </summary>
        IEnumerable<Interfaces.IProductExtension> IProduct.ProductExtensions
        {
            get { return this.ProductExtensions; }
        }

        string IProduct.InstallationUser
        {
            get { return this.User; }
        }

        /// <summary>
        /// Provides state information about a specified product. 
        /// </summary>
        bool IProduct.IsRunning
        {
            get
            {
                bool running = false;
                try
                {
                    // PluginInterface is evaluated twice here, and each read queries the plugin
                    // again. The catch covers exceptions from the plugin's IsRunning getter, and
                    // any failure leaves the result false.
                    if (this.PluginInterface != null)
                    {
                        running = this.PluginInterface.IsRunning;
                    }
                }
                catch (Exception ex)
                {
                    Owner.LogPluginException(ex);
                }
                return running;                
            }
        }

        string IProduct.UniqueName
        {
            get { return this.UniqueName; }
        }

        string IProduct.DisplayName
        {
            get { return this.DisplayName; }
        }

        string IProduct.Description
        {
            get { return this.Description; }
        }

        string IProduct.Version
        {
            get { return this.Version; }
        }

        Interfaces.IInstallationSet IProduct.InstallationSet
        {
            get { return this.Owner; }
        }

        /// <summary>
        /// The type test yields false both when no plugin is found and when the plugin does not
        /// implement IMatlabDependentProduct.
        /// </summary>
        bool IProduct.DependsOnMatlab
        {
            get { return this.PluginInterface is IMatlabDependentProduct; }
        }

        /// <summary>
        /// Returns the plugin's configuration folder for MATLAB-dependent products. The result is
        /// the empty string when there is no plugin, when the plugin has no MATLAB dependency, or
        /// when the plugin throws.
        /// </summary>
        string IProduct.GetProductMatlabIntegrationFolder()
        {
            string productMatlabIntegrationFolder = "";
            try
            {
                var matlabIntegrationConfigurableProduct = this.PluginInterface as IMatlabDependentProduct;
                if (matlabIntegrationConfigurableProduct != null)
                {
                    productMatlabIntegrationFolder = matlabIntegrationConfigurableProduct.GetProductConfigurationFolder();
                }
            }
            catch (Exception ex)
            {
                Owner.LogPluginException(ex);
            }
            return productMatlabIntegrationFolder;
        }

        string IProduct.RootDirectory
        {
            get { return this.RootDirectory; }
        }

        IProductStartupInfo IProduct.CanStart
        {
            get
            {
                try
                {
                    // Falls back to a new DummyProductStartupInfo when there is no plugin or its
                    // CanStart is null. Each of the up to three PluginInterface reads in this
                    // expression queries the owner's plugin again.
                    return this.PluginInterface != null && this.PluginInterface.CanStart != null ? this.PluginInterface.CanStart : new DummyProductStartupInfo();
                }
                catch (Exception ex)
                {
                    Owner.LogPluginException(ex);
                }
                // Reached only after an exception has been logged, so callers still receive a
                // startup info object rather than null.
                return new DummyProductStartupInfo();
            }
        }

        int IProduct.MajorVersion
        {
            get { return this.MajorVersion; }
        }

        int IProduct.MinorVersion
        {
            get { return this.MinorVersion; }
        }

        int IProduct.MaintenanceVersion
        {
            get { return this.MaintenanceVersion; }
        }

        int IProduct.BuildVersion
        {
            get { return this.BuildVersion; }
        }

        string IProduct.Tag
        {
            get { return this.Tag; }
        }

        /// <summary>
        /// Asks the owner to initialize its decryption API before handing out the archives. The
        /// check skips initialization once the owner reports it as done.
        /// </summary>
        IEnumerable<Interfaces.IEncryptedArchive> IProduct.EncryptedArchives
        {
            get
            {
                if (!this.Owner.DecryptionApiInitialized)
                {
                    this.Owner.InitializeDecryptionApi();
                }
                return this.EncryptedArchives;
            }
        }

        #endregion

        #region SessionManagerInterfaces.IProduct Members

        string SessionManagerInterfaces.IProduct.InstallationDate
        {
            get { return this.Date; }
        }

        IEnumerable<SessionManagerInterfaces.IProductExtension> SessionManagerInterfaces.IProduct.ProductExtensions
        {
            get { return this.ProductExtensions; }
        }

        string SessionManagerInterfaces.IProduct.InstallationUser
        {
            get { return this.User; }
        }

        /// <summary>
        /// Provides state information about a specified product. 
        /// </summary>
        bool SessionManagerInterfaces.IProduct.IsRunning
        {
            // Delegates to the Interfaces view, so both interface families share one plugin query
            // and one error handling path.
            get { return ((IProduct)this).IsRunning; }
        }

        string SessionManagerInterfaces.IProduct.UniqueName
        {
            get { return this.UniqueName; }
        }

        string SessionManagerInterfaces.IProduct.DisplayName
        {
            get { return this.DisplayName; }
        }

        string SessionManagerInterfaces.IProduct.Description
        {
            get { return this.Description; }
        }

        string SessionManagerInterfaces.IProduct.Version
        {
            get { return this.Version; }
        }

        SessionManagerInterfaces.IInstallationSet SessionManagerInterfaces.IProduct.InstallationSet
        {
            get { return this.Owner; }
        }

        bool SessionManagerInterfaces.IProduct.DependsOnMatlab
        {
            get { return ((IProduct)this).DependsOnMatlab; }
        }

        string SessionManagerInterfaces.IProduct.GetProductMatlabIntegrationFolder()
        {
            return ((IProduct)this).GetProductMatlabIntegrationFolder();
        }

        string SessionManagerInterfaces.IProduct.RootDirectory
        {
            get { return this.RootDirectory; }
        }

        SessionManagerInterfaces.IProductStartupInfo SessionManagerInterfaces.IProduct.CanStart
        {
            // The explicit cast requires the object from IProduct.CanStart, including the dummy
            // fallback, to also implement SessionManagerInterfaces.IProductStartupInfo. Otherwise
            // it throws InvalidCastException.
            get { return (SessionManagerInterfaces.IProductStartupInfo)((IProduct)this).CanStart; }
        }

        int SessionManagerInterfaces.IProduct.MajorVersion
        {
            get { return this.MajorVersion; }
        }

        int SessionManagerInterfaces.IProduct.MinorVersion
        {
            get { return this.MinorVersion; }
        }

        int SessionManagerInterfaces.IProduct.MaintenanceVersion
        {
            get { return this.MaintenanceVersion; }
        }

        int SessionManagerInterfaces.IProduct.BuildVersion
        {
            get { return this.BuildVersion; }
        }

        string SessionManagerInterfaces.IProduct.Tag
        {
            get { return this.Tag; }
        }


        /// <summary>
        /// Performs the same initialization as the Interfaces view and returns the same list.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IEncryptedArchive> SessionManagerInterfaces.IProduct.EncryptedArchives
        {
            get
            {
                if (!this.Owner.DecryptionApiInitialized)
                {
                    this.Owner.InitializeDecryptionApi();
                }
                return this.EncryptedArchives;
            }
        }

        /// <summary>
        /// Works like GetProductMatlabIntegrationFolder, but passes the plugin's folder through the
        /// owner's AppendMetaDataMlConfigPathX64 first. Without a MATLAB-dependent plugin, or on
        /// any exception, it returns the empty string.
        /// </summary>
        string IMatlabConfigPath.ConfigPathForMatlabX64
        {
            get { 
                string productMatlabIntegrationFolder = "";
            try
            {
                var matlabIntegrationConfigurableProduct = this.PluginInterface as IMatlabDependentProduct;
                if (matlabIntegrationConfigurableProduct != null)
                {
                    productMatlabIntegrationFolder = this.Owner.AppendMetaDataMlConfigPathX64(matlabIntegrationConfigurableProduct.GetProductConfigurationFolder());
                }
            }
            catch (Exception ex)
            {
                Owner.LogPluginException(ex);
            }
            return productMatlabIntegrationFolder;            }
        }

        /// <summary>
        /// Matches ConfigPathForMatlabX64 except that it calls AppendMetaDataMlConfigPathX86.
        /// </summary>
        string IMatlabConfigPath.ConfigPathForMatlabX86
        {
            get
            {
                string productMatlabIntegrationFolder = "";
                try
                {
                    var matlabIntegrationConfigurableProduct = this.PluginInterface as IMatlabDependentProduct;
                    if (matlabIntegrationConfigurableProduct != null)
                    {
                        productMatlabIntegrationFolder = this.Owner.AppendMetaDataMlConfigPathX86(matlabIntegrationConfigurableProduct.GetProductConfigurationFolder());
                    }
                }
                catch (Exception ex)
                {
                    Owner.LogPluginException(ex);
                }
                return productMatlabIntegrationFolder;
            }
        }

        /// <summary>
        /// Both SessionManagerInterfaces config paths forward to the IMatlabConfigPath
        /// implementations above.
        /// </summary>
        string SessionManagerInterfaces.IMatlabConfigPath.ConfigPathForMatlabX64
        {
            get { return ((IMatlabConfigPath)this).ConfigPathForMatlabX64; }
        }

        string SessionManagerInterfaces.IMatlabConfigPath.ConfigPathForMatlabX86
        {
            get { return ((IMatlabConfigPath)this).ConfigPathForMatlabX86; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Assigned once, in the constructor, through the private Owner setter.
        /// </summary>
        private InstallationSet owner;

        private string uniqueName;

        private string displayName;

        private string description;

        private string version;

        private string rootDirectory;

        private string date;

        /// <summary>
        /// The readonly fields mean each list is created once per product; only their contents
        /// change, through the Add methods.
        /// </summary>
        private readonly List<ProductExtension> productExtensions = new List<ProductExtension>();

        private readonly List<EncryptedArchive> encryptedArchives = new List<EncryptedArchive>();

        private string user;

        /// <summary>
        /// All version parts start at 0 until they are assigned.
        /// </summary>
        private int majorVersion;

        private int minorVersion;

        private int maintenanceVersion;

        private int buildVersion;

        private string tag;

        private bool hidden;

        #endregion
    }

    #endregion
}
