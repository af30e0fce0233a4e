/*
 * Models one installed set of products for its owning InstallationSetServer. Metadata is filled in
 * through setters and the Add methods. An activation plugin and a support plugin are loaded lazily
 * from one assembly under RootDirectory. Activation, deactivation, factory reset and archive
 * decryption are built on those plugins and on a lazily created IInstallationSetArchivesAdvanced
 * instance, and registered encryption event sinks are told about each file decrypted or about to
 * be removed. Activation state is cached in isActive and refreshed only when the plugin first
 * loads or when OnPropertyChanged receives the IsActive name, which Activate and Deactivate send
 * to every set the server knows. Two interface generations are implemented explicitly, and the
 * legacy members mostly forward to the current ones, so their permission checks apply to both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using torneTec.InstallationSetArchive.Advanced;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Support;
using IActivate = torneTec.SessionManager.Interfaces.Plugins.IActivate;
using IActivateDynamic = torneTec.SessionManager.Interfaces.Plugins.IActivateDynamic;
using IRestoreToFactorySettings = torneTec.SessionManager.Interfaces.Plugins.IRestoreToFactorySettings;
using IInstallationSetPlugin = torneTec.SessionManager.Interfaces.Plugins.IInstallationSet;
using ILegacyInstallationSetPlugin = torneTec.SessionManagerInterfaces.Plugins.IInstallationSet;
using ILegacySupportPlugin = torneTec.SessionManagerInterfaces.Support.ISupportPlugin;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Services;
using torneTec.SessionManager.Logging;

namespace torneTec.SessionManager
{
    /// <summary>
    /// A collection of torneTec installations. Internal class used by session manager. It is not intended to be used in applications.
    /// </summary>
    internal class InstallationSet : IInstallationSet, torneTec.SessionManagerInterfaces.IInstallationSet, ISupportPluginAccess, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Cached plugin instance. It stays null until EnsureInstallationSetPluginLoaded finds a
        /// suitable type, and it is assigned only through the InstallationSetPlugin setter so that
        /// InitPlugin runs on it.
        /// </summary>
        private IInstallationSetPlugin installationSetPluginInterface;
        /// <summary>
        /// Set once loading the installation set plugin has thrown or found nothing usable. After
        /// that EnsureInstallationSetPluginLoaded never tries again, so the plugin stays null for
        /// the lifetime of this object.
        /// </summary>
        private bool installationSetPluginLoadFailed;
        /// <summary>
        /// Support plugin, loaded on the first read of ISupportPluginAccess.SupportPlugin from the
        /// same assembly file as the installation set plugin.
        /// </summary>
        private ISupportPlugin supportPluginInterface;
        /// <summary>
        /// Failure flag for the support plugin; it works like installationSetPluginLoadFailed and
        /// also blocks every later load attempt.
        /// </summary>
        private bool supportPluginLoadFailed;
        private string displayName;
        private string description;
        private string guid;
        private string release;
        private InstallationSetKind type;
        private string rootDirectory;
        private string version;
        private string date;
        private string operatingSystem;
        private string setupBuildNumber;
        private string user;
        private string leastSupportedMatlabVersion;
        private string leastSupportedMatlabVersion32;
        private string leastSupportedMatlabVersion64;
        /// <summary>
        /// The four version parts are combined into a System.Version in
        /// InstallationSetsToDeactivateOnActivate, so a negative part there makes that method
        /// return an empty list.
        /// </summary>
        private int majorVersion;
        private int minorVersion;
        private int maintenanceVersion;
        private int buildVersion;
        private PlatformType platformType;
        private bool isPreRelease;
        private bool activationRequiresAdmin;
        private bool restoreRequiresAdmin;
        /// <summary>
        /// Created lazily by InitializeDecryptionApi. It stays null if creation throws, and in that
        /// case each read of DecryptionApi tries to create it again.
        /// </summary>
        private IInstallationSetArchivesAdvanced decryptionApi;
        /// <summary>
        /// Becomes true as soon as InitializeDecryptionApi starts its work, before the API instance
        /// is created, so it can be true while decryptionApi is still null.
        /// </summary>
        private bool decryptionApiInitialized;
        /// <summary>
        /// List of products that are contained in this installation.
        /// </summary>
        private readonly List<Product> products = new List<Product>();
        /// <summary>
        /// List of extensions that are contained in this installation.
        /// </summary>
        private readonly List<InstallationSetExtension> extensions = new List<InstallationSetExtension>();
        /// <summary>
        /// List of app extensions that are contained in this installation.
        /// </summary>
        private readonly List<AppExtension> appExtensions = new List<AppExtension>();
        /// <summary>
        /// List of license file paths.
        /// </summary>
        private readonly List<string> licenseFilePaths = new List<string>();
        /// <summary>
        /// List of supported matlab versions (32-bit)
        /// </summary>
        private readonly List<string> supportedMatlabVersions32Bit = new List<string>();
        /// <summary>
        /// List of supported matlab versions (64-bit)
        /// </summary>
        private readonly List<string> supportedMatlabVersions64Bit = new List<string>();
        /// <summary>
        /// List of paths to  matlabenv.cmd or matlabenv.inc files for all supported Matlab versions (32-bit)
        /// </summary>
        private readonly List<string> metaDataMlConfigPathX86 = new List<string>();
        /// <summary>
        /// List of paths to  matlabenv.cmd or matlabenv.inc files for all supported Matlab versions (64-bit)
        /// </summary>
        private readonly List<string> metaDataMlConfigPathX64 = new List<string>();
        /// <summary>
        /// Flag for application state (DS1005/DS6001/AutomationBroker).
        /// </summary>
        private bool isActive = true;
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a set with an empty RootDirectory. Until RootDirectory is assigned, PluginPath
        /// consists of the relative plugin constant alone.
        /// </summary>
        public InstallationSet(InstallationSetServer owner)
            : this(owner, string.Empty)
        {
        }
        /// <summary>
        /// Stores the owning server. The server later supplies the shared CurrentPluginDirectory
        /// used during plugin loading and the InstallationSets collection that activation walks.
        /// </summary>
        public InstallationSet(InstallationSetServer owner, string rootDirectory)
        {
            this.SessionManager = owner;
            this.rootDirectory = rootDirectory;
        }
        #endregion
     
        #region internal methods
        /// <summary>
        /// Creates a instance of the decryption api and refreshes the encrypted archives of all products.
        /// </summary>
        internal void InitializeDecryptionApi()
        {
            // Only a call made while decryptionApi is null does any work, so calls after a
            // successful creation return at once. After a failed creation, each call runs the
            // whole sequence again.
            if (decryptionApi == null)
            {
                try
                {
                    // Archives are gathered from the products present now. Products added after a
                    // successful initialisation are not part of this one-time refresh.
                    List<EncryptedArchive> encryptedArchives = new List<EncryptedArchive>();

                    // The flag is set before the instance is created, so it stays true even when
                    // CreateApiInstance throws below.
                    decryptionApiInitialized = true;

                    // Walks the products in the order they were added, appending each product's
                    // EncryptedArchives to the local list.
                    foreach (Product product in this.products)
                    {
                        encryptedArchives.AddRange(product.EncryptedArchives);
                    }
                    // The instance is created for this set. The refresh loop that follows runs
                    // only after the instance is stored in decryptionApi, and only if creation did
                    // not throw.
                    decryptionApi = DecryptionApiAccess.CreateApiInstance(this);
                    foreach (var encryptedArchive in encryptedArchives)
                    {
                        // Each archive collected above is refreshed in turn. An exception from one
                        // archive skips the rest and lands in the catch below, while decryptionApi
                        // keeps the instance already stored.
                        encryptedArchive.Refresh();    
                    }
                }
                catch (Exception ex)
                {
                    // Every exception is logged and swallowed. decryptionApi may still be null
                    // afterwards, which DeleteDecryptedArchives and PerformArchiveDecryption check
                    // for.
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "InitializeDecryptionApi");
                }
            }
        }
        #endregion

        #region Internal properties

        /// <summary>
        /// The owning server, set in the constructor. It provides the shared CurrentPluginDirectory
        /// and the collection of all known sets that Activate and Deactivate notify.
        /// </summary>
        internal InstallationSetServer SessionManager
        { get; set; }

        /// <summary>
        /// Returns the complete product collection of the installation.
        /// </summary>
        internal IReadOnlyList<Product> Products
        {
            get
            {
                // Returns the live list, not a copy, so products added later through AddProduct
                // are visible to anyone holding this reference.
                return this.products;
            }
        }

        /// <summary>
        /// Returns the complete extension collection of the installation.
        /// </summary>
        internal IReadOnlyList<InstallationSetExtension> InstallationSetExtensions
        {
            get
            {
                // Returns the live extension list that AddExtension appends to.
                return this.extensions;
            }
        }

        /// <summary>
        /// Returns the app extension collection of the installation.
        /// </summary>
        internal IReadOnlyList<AppExtension> AppExtensions
        {
            get
            {
                // Returns the live app extension list, which AddAppExtension and
                // RemoveAppExtension change.
                return this.appExtensions;
            }
        }

        /// <summary>
        /// Returns the expected path of the installation set plugin binary.
        /// </summary>
        private string PluginPath => $@"{this.RootDirectory}{Constants.RelativeInstallationSetPluginPath}";

        /// <summary>
        /// Returns the expected directory of the installation set plugin binary.
        /// </summary>
        private string PluginDir => $@"{this.RootDirectory}{Constants.RelativeInstallationSetPluginDir}";

        /// <summary>
        /// Returns the IInstallationSet instance of the installation set plugin.
        /// </summary>
        internal IInstallationSetPlugin InstallationSetPlugin
        {
            get
            {
                // Reading the property triggers the lazy load. It returns null when loading
                // failed, when the assembly file is missing, or when no matching type exists.
                this.EnsureInstallationSetPluginLoaded();
                return this.installationSetPluginInterface;
            }
            set
            {
                this.installationSetPluginInterface = value;
                // InitPlugin receives the owning server as soon as an instance is assigned, so a
                // loaded plugin is initialised before any other member of this class calls into
                // it.
                this.installationSetPluginInterface.InitPlugin(this.SessionManager);
            }
        }

        /// <summary>
        /// Gets or sets the install set display name.
        /// </summary>
        internal string DisplayName
        {
            get
            {
                return this.displayName;

            }
            set
            {
                this.displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets install set description.
        /// </summary>
        internal string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the install set GUID.
        /// </summary>
        internal string Guid
        {
            get
            {
                return this.guid;
            }
            set
            {
                this.guid = value;
            }
        }

        /// <summary>
        /// Gets or sets the install set release.
        /// </summary>
        internal string Release
        {
            get
            {
                return this.release;
            }
            set
            {
                this.release = value;
            }
        }

        /// <summary>
        /// Gets or sets the installation type.
        /// </summary>
        internal InstallationSetKind Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Gets or sets the installation directory.
        /// </summary>
        internal string RootDirectory
        {
            get
            {
                return this.rootDirectory;
            }
            set
            {
                // Changing the directory after a load attempt does not reload anything, because
                // neither the cached plugins nor the failure flags are reset here.
                this.rootDirectory = value;
            }
        }

        /// <summary>
        /// Gets or sets the build version.
        /// </summary>
        internal string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Gets or sets the installation date.
        /// </summary>
        internal string Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }

        /// <summary>
        /// Gets the license file paths.
        /// </summary>
        internal List<string> LicenseFilePaths
        {
            get
            {
                // Returns the mutable backing list that callers fill. Both interface views expose
                // this same list, typed as a read-only sequence.
                return this.licenseFilePaths;
            }
        }

        /// <summary>
        /// Gets or sets the installed operating system.
        /// </summary>
        internal string OperatingSystem
        {
            get
            {

                return this.operatingSystem;
            }
            set
            {
                this.operatingSystem = value;
            }

        }
        /// <summary>
        /// Gets or sets the SetupBuildNumber.
        /// </summary>
        internal string SetupBuildNumber
        {
            get
            {
                return this.setupBuildNumber;

            }
            set
            {
                this.setupBuildNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the user that has installed the setup.
        /// </summary>
        internal string User
        {
            get
            {
                return this.user;

            }
            set
            {
                this.user = value;
            }

        }        /// <summary>
                 /// Gets or sets the minimum supported Matlab release according to torneTec (common matlabVersion).
                 /// </summary>
        internal string LeastSupportedMatlabVersion
        {
            get
            {
                return this.leastSupportedMatlabVersion;
            }
            set
            {
                this.leastSupportedMatlabVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum supported Matlab release 32 bit according to torneTec (common matlabVersion).
        /// </summary>
        internal string LeastSupportedMatlabVersion32
        {
            get
            {
                return this.leastSupportedMatlabVersion32;
            }
            set
            {
                this.leastSupportedMatlabVersion32 = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum supported Matlab release 64 bit according to torneTec (common matlabVersion).
        /// </summary>
        internal string LeastSupportedMatlabVersion64
        {
            get
            {
                return this.leastSupportedMatlabVersion64;
            }
            set
            {
                this.leastSupportedMatlabVersion64 = value;
            }
        }

        /// <summary>
        /// Gets or sets the .net framework version majorReleaseVarsion.majorRevision.minorRevesion
        /// </summary>
        internal string MatlabDotNetTargetFramework { get; set; }
        /// <summary>
        /// Gets or sets the installation major version.
        /// </summary>
        internal int MajorVersion
        {
            get
            {
                return this.majorVersion;

            }
            set
            {
                this.majorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the installation minor version.
        /// </summary>
        internal int MinorVersion
        {
            get
            {
                return this.minorVersion;

            }
            set
            {
                this.minorVersion = value;
            }
        }


        /// <summary>
        /// Gets or sets the installation maintenance release version.
        /// </summary>
        internal int MaintenanceVersion
        {
            get
            {
                return this.maintenanceVersion;
            }
            set
            {
                this.maintenanceVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the installation build version.
        /// </summary>
        internal int BuildVersion
        {
            get
            {
                return this.buildVersion;
            }
            set
            {
                this.buildVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the platform type. 
        /// </summary>
        internal PlatformType PlatformType
        {
            get
            {
                return this.platformType;
            }
            set
            {
                this.platformType = value;

            }
        }

        /// <summary>
        /// Gets or sets the pre-release flag.
        /// </summary>
        internal bool IsPreRelease
        {
            get
            {
                return this.isPreRelease;
            }
            set
            {
                this.isPreRelease = value;
            }
        }

        /// <summary>
        /// Gets or sets the matlab platform support for the installation.
        /// </summary>
        internal MlPlatformSupport MlPlatformSupport { get; set; }

        /// <summary>
        /// Gets or sets the decryption API.
        /// </summary>
        internal IInstallationSetArchivesAdvanced DecryptionApi
        {
            get
            {
                // Each read retries creation while the instance is null, because
                // InitializeDecryptionApi acts only in that case. Once creation succeeds, later
                // reads just return the cached instance.
                if (this.decryptionApi == null)
                {
                    this.InitializeDecryptionApi();
                }
                return this.decryptionApi;
            }
        }

        /// <summary>
        /// Gets the flag whether extraction of archives is allowed.
        /// </summary>
        internal bool DecryptionApiAllowsDecryption => this.DecryptionApi.IsExtractionAllowed;

        /// <summary>
        /// Gets if decryption API was initialized with an algorithm (if not, InitializeDecryptionApi() has to be called to set one).
        /// </summary>
        internal bool DecryptionApiInitialized => this.decryptionApiInitialized;

        /// <summary>
        /// Gets a value indicating whether the installation set supports activation.
        /// </summary>
        internal bool SupportsActivation
        {
            get
            {
                // Forces the plugin load. A set whose plugin failed to load reports false, because
                // a null reference never matches an is test.
                return this.InstallationSetPlugin is IActivate;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the installation requires admins rights for activation.
        /// </summary>
        internal bool ActivationRequiresAdmin
        {
            get
            {
                return this.activationRequiresAdmin;
            }
            set
            {
                this.activationRequiresAdmin = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation is active.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                // The load must happen first, because a successful load is what calls
                // UpdateIsActive. Without a plugin, the cached value keeps its initial true.
                this.EnsureInstallationSetPluginLoaded();
                return this.isActive;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation can be activated.
        /// </summary>
        internal bool CanActivate
        {
            get
            {
                // The result is true only when the plugin implements IActivate,
                // HasWriteAccessForActivation(true) holds, the set is currently inactive and, for
                // an IActivateDynamic plugin, its CanActivate agrees. Any exception, including one
                // thrown by the plugin, is logged and yields false.
                bool activatable = false;
                try
                {
                    if (this.SupportsActivation && this.HasWriteAccessForActivation(true))
                    {
                        // An active set gives false here, and the dynamic check is skipped. An
                        // inactive set with a plain IActivate plugin gives true without further
                        // questions.
                        activatable = !this.IsActive;
                        if (activatable)
                        {
                            if (this.InstallationSetPlugin is IActivateDynamic dynPlugin)
                            {
                                activatable = dynPlugin.CanActivate();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "CanActivate");
                }
                return activatable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation can be deactivated by the user.
        /// </summary>
        internal bool CanUserDeactivate
        {
            get
            {
                // Works like CanActivate but in the other direction: it requires the set to be
                // active rather than inactive, and asks IActivateDynamic.CanDeactivate instead of
                // CanActivate. Exceptions are logged and give false.
                bool deactivatable = false;
                try {
                    if (this.SupportsActivation && this.HasWriteAccessForActivation(true))
                    {
                        deactivatable = this.IsActive;
                        if (deactivatable)
                        {
                            if (this.InstallationSetPlugin is IActivateDynamic dynPlugin)
                            {
                                deactivatable = dynPlugin.CanDeactivate();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "CanUserDeactivate");
                }
                return deactivatable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation supports activation and can be activated.
        /// </summary>
        internal bool AllowsActivation
        {
            get
            {
                // Unlike CanActivate, this ignores both write access and the current active state.
                // It reports only whether the plugin type, and a dynamic plugin's CanActivate,
                // permit activation.
                bool allowsActivation = false;
                try
                {
                    allowsActivation = this.SupportsActivation;
                    if (allowsActivation)
                    {
                        if (this.InstallationSetPlugin is IActivateDynamic dynPlugin)
                        {
                            allowsActivation = dynPlugin.CanActivate();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "AllowsActivation");
                }
                return allowsActivation;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation supports activation and can be deactivated.
        /// </summary>
        internal bool AllowsDeactivation
        {
            get
            {
                // Same shape as AllowsActivation but consults CanDeactivate. It does not require
                // the set to be active, and it ignores write access.
                bool allowsDeactivation = false;
                try
                {
                    allowsDeactivation = this.SupportsActivation;
                    if (allowsDeactivation)
                    {
                        if (this.InstallationSetPlugin is IActivateDynamic dynPlugin)
                        {
                            allowsDeactivation = dynPlugin.CanDeactivate();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "AllowsDeactivation");
                }
                return allowsDeactivation;
            }
        }

        internal bool CanRestoreToFactorySettings
        {
            get
            {
                // The && short-circuits, so write access is checked only when the plugin
                // implements IRestoreToFactorySettings.
                return this.SupportsRestoreToFactorySettings && this.HasWriteAccessForRestore(true);
            }
        }

        internal bool SupportsRestoreToFactorySettings
        {
            get
            {
                // Reading InstallationSetPlugin loads the plugin on first use, as
                // SupportsActivation does.
                return this.InstallationSetPlugin is IRestoreToFactorySettings;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the installation requires admins rights for restoring to factory settings.
        /// </summary>
        internal bool RestoreRequiresAdmin
        {
            get
            {
                return this.restoreRequiresAdmin;
            }
            set
            {
                this.restoreRequiresAdmin = value;
            }
        }
        #endregion
        /// <summary>
        /// This event should indicate property changes for all properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #region Private Methods

        /// <summary>
        /// Check if support plugin is stored and try to load, if not.
        /// </summary>
        private void EnsureSupportPluginLoaded()
        {
            // Runs at most one real load attempt. After a success the instance is cached, and
            // after a failure the flag blocks every further attempt.
            if(this.supportPluginInterface == null && !this.supportPluginLoadFailed)
            {
                try
                {
                    if (File.Exists(this.PluginPath))
                    {
                        // The server's CurrentPluginDirectory points at this set's plugin
                        // directory while the assembly loads and its types are enumerated. It is
                        // reset after the loop and again in finally, so an exception does not
                        // leave it set.
                        SessionManager.CurrentPluginDirectory = this.PluginDir;
                        Assembly asm = Assembly.LoadFile(this.PluginPath);
                        // we use the actual type instead of Reflection.Assembly.GetTypes().Where(),
                        // because in some cases we get "System.Reflection.TargetInvocationException" exceptions.
                        // see VEOSDEV-17207
                        string typeName = typeof(ISupportPlugin).ToString();
                        string legacyTypeName = typeof(ILegacySupportPlugin).ToString();

                        foreach (Type type in asm.GetTypes())
                        {
                            // Only the first type named SupportPlugin is considered. The loop
                            // stops at that type whether or not it implements either interface, so
                            // a later type with the same name is never examined.
                            if (type.Name == "SupportPlugin")
                            {
                                if (type.GetInterface(typeName) != null)
                                {
                                    // The current interface is checked first, so a type
                                    // implementing both interfaces is used directly without a
                                    // wrapper.
                                    this.supportPluginInterface = Activator.CreateInstance(type) as ISupportPlugin;
                                    break;
                                }
                                if (type.GetInterface(legacyTypeName) != null)
                                {
                                    var legacySupportPlugin = Activator.CreateInstance(type) as ILegacySupportPlugin;
                                    // A legacy plugin is wrapped, so the rest of the code only
                                    // deals with ISupportPlugin.
                                    this.supportPluginInterface = Legacy.PluginWrapperFactory.CreateSupportPluginWrapper(legacySupportPlugin);
                                }
                                break;
                            }
                        }
                        SessionManager.CurrentPluginDirectory = null;
                    }
                    // A missing file and an assembly without a usable type are both treated as
                    // failure and are never retried.
                    if (this.supportPluginInterface == null)
                    {
                        this.supportPluginLoadFailed = true;
                    }
                }
                catch (Exception)
                {
                    // Only the root directory is logged for this failure. The exception message
                    // and details are not written.
                    this.supportPluginLoadFailed = true;
                    SessionManagerLogging.WriteErrorLogEntry(
                        $"Loading support plugin for Installation Set '{this.RootDirectory}' " +
                        $"failed.");
                }
                finally
                {
                    SessionManager.CurrentPluginDirectory = null;
                }
            } 
        }

        /// <summary>
        /// Helper method to create a string that contains all metaDataMlConfig cmd/inc files for all supported MatalbVersions
        /// </summary>
        /// <param name="matlabPaths"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string AppendMetaDataMlConfigPath(List<string> matlabPaths, string path)
        {
            // Joins path and every entry of matlabPaths with semicolons, path first. Examples:
            // "a.cmd" with ["x", "y"] gives "a.cmd;x;y"; an empty path with ["x"] gives "x";
            // "a.cmd" with an empty list gives "a.cmd"; both empty give an empty string.
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(path))
            {
                sb.Append(path);
                // The separator after path is added only when list entries follow, so the result
                // never ends in a semicolon.
                if (matlabPaths.Count > 0)
                {
                    sb.Append(";");
                }
            }
            // The flag records that one entry has been written, so separators go between entries
            // and never before the first one.
            bool moreThanOne = false;
            foreach (string item in matlabPaths)
            {
                if (moreThanOne)
                {
                    sb.Append(';');
                }
                sb.Append(item);
                moreThanOne = true;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Update the state of the installation set.
        /// </summary>
        private void UpdateIsActive()
        {
            // Defaults to true. A set whose plugin is missing or does not implement IActivate
            // counts as active, and so does one whose plugin throws while being queried.
            bool newIsActive = true;
            try
            {
                // When this runs from EnsureInstallationSetPluginLoaded, the instance is already
                // cached, so the getter's load check returns immediately instead of starting a
                // second load.
                if (this.InstallationSetPlugin is IActivate activatePlugin)
                {
                    newIsActive = activatePlugin.IsActive;
                }
            }
            catch (Exception ex)
            {
                this.LogPluginException(ex);
            }
            // Assigned after the try, so the field is replaced on every call, including after a
            // plugin exception, which leaves it true.
            this.isActive = newIsActive;
        }

        /// <summary>
        /// Get all InstallationSets that are getting deactivated by activating the specified InstallationSet argument
        /// </summary>
        /// <param name="installationSet">InstallationSet, that's getting activated</param>
        /// <returns>all InstallationSets to deactivate prior to activation</returns>
        private IEnumerable<InstallationSet> InstallationSetsToDeactivateOnActivate(InstallationSet installationSet)
        {
            var installationSets = new List<InstallationSet>();
            try
            {
                // Only sets of kind MASTER_AUTOMATIONBROKER can force others to deactivate. For
                // every other kind the returned list is empty.
                if (installationSet.Type == InstallationSetKind.MASTER_AUTOMATIONBROKER)
                {
                    Version brokerMinActivationVersion = new Version(14, 1, 0, 0);
                    Version brokerMaxActivationVersion = new Version(20, 1, 0, 0);
                    // System.Version throws ArgumentOutOfRangeException for a negative part. The
                    // catch below turns that into an empty result.
                    Version currentBrokerVersion = new Version(
                        installationSet.MajorVersion,
                        installationSet.MinorVersion,
                        installationSet.MaintenanceVersion,
                        installationSet.BuildVersion);

                    if (brokerMinActivationVersion <= currentBrokerVersion
                        && currentBrokerVersion <= brokerMaxActivationVersion)
                    {
                        // Candidates are other active sets of kind MASTER_AUTOMATIONBROKER or
                        // PRODUCT_DS6001CURRENTSETUP. The exclusion compares each set with this,
                        // not with the argument; every call in this class passes this. Reading
                        // set.IsActive may load each candidate's plugin.
                        foreach (InstallationSet set in SessionManager.InstallationSets)
                        {
                            if ((set.Type == InstallationSetKind.MASTER_AUTOMATIONBROKER
                                || set.Type == InstallationSetKind.PRODUCT_DS6001CURRENTSETUP)
                                && set != this
                                && set.IsActive)
                            {
                                installationSets.Add(set);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "An error occurred at method " +
                    $"torneTec.SessionManager.{nameof(InstallationSet)}.{nameof(InstallationSetsToDeactivateOnActivate)}. " +
                    "Method will return an empty collection.", ex);
            }
            // Returns a list in every case, never null. It is empty when nothing qualifies or when
            // an exception occurred.
            return installationSets;
        }

        #endregion
        #region internal methods
        /// <summary>
        /// Make sure to load the installation set plugin.
        /// </summary>
        internal void EnsureInstallationSetPluginLoaded()
        {
            // Loads the installation set plugin at most once, with the same pattern as
            // EnsureSupportPluginLoaded. Property getters throughout the class call this before
            // touching the plugin.
            if (this.installationSetPluginInterface == null && !this.installationSetPluginLoadFailed)
            {
                try
                {
                    if (File.Exists(this.PluginPath))
                    {
                        // The shared directory on the server is set only for the duration of this
                        // load and is cleared after the loop and in finally.
                        this.SessionManager.CurrentPluginDirectory = this.PluginDir;
                        Assembly pluginAssembly = Assembly.LoadFile(this.PluginPath);

                        // we use the actual type instead of Reflection.Assembly.GetTypes().Where(), because in some cases we get "System.Reflection.TargetInvocationException"
                        // exceptions. see VEOSDEV-17207
                        string typeName = typeof(IInstallationSetPlugin).ToString();
                        string legacyTypeName = typeof(ILegacyInstallationSetPlugin).ToString();
                        foreach (Type pluginType in pluginAssembly.GetTypes())
                        {
                            // Only the first type named SessionManagerPlugin is inspected. The
                            // loop ends at that type whether or not it matched either interface.
                            if (pluginType.Name == "SessionManagerPlugin")
                            {
                                if (pluginType.GetInterface(typeName) != null)
                                {
                                    // Assigned through the property, so InitPlugin(SessionManager)
                                    // runs before the cached activation state is computed further
                                    // down.
                                    this.InstallationSetPlugin = Activator.CreateInstance(pluginType) as IInstallationSetPlugin;
                                    break;
                                }

                                if(pluginType.GetInterface(legacyTypeName) != null)
                                {
                                    var legacyInstallationSetPlugin = Activator.CreateInstance(pluginType) as ILegacyInstallationSetPlugin;
                                    // A legacy plugin is wrapped so that callers only see the
                                    // current plugin interface. The setter then initialises the
                                    // wrapper.
                                    this.InstallationSetPlugin = Legacy.PluginWrapperFactory.CreateInstallationSetPluginWrapper(legacyInstallationSetPlugin);
                                }
                                break;
                            }
                        }
                        SessionManager.CurrentPluginDirectory = null;
                    }
                    else
                    {
                        // A missing assembly file is logged only at info level. The null check
                        // below still marks it as a failure.
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"No plugin found at: {this.PluginPath}", "EnsureInstallationSetPluginLoaded");
                    }
                    if (this.installationSetPluginInterface == null)
                    {
                        this.installationSetPluginLoadFailed = true;
                    }
                    else
                    {
                        // The initial isActive comes from the plugin here. Without this call it
                        // would keep the default true until an IsActive notification arrives.
                        this.UpdateIsActive();
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the support plugin load, this failure log includes the exception
                    // message. The failure flag prevents any retry.
                    this.installationSetPluginLoadFailed = true;
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Loading installation set plugin for Installation Set '" + RootDirectory + "' failed. (" +
                        ex.Message + ")", "EnsureInstallationSetPluginLoaded");
                }
                finally
                {
                    // Clears the shared directory even after an exception, so another set's load
                    // does not start with a stale value.
                    SessionManager.CurrentPluginDirectory = null;
                }
            }
        }

        /// <summary>
        /// Invokes the related event handler.
        /// </summary>
        /// <param name="property">Property that has changed indicated by name.</param>
        internal void OnPropertyChanged(string property)
        {
            // Only the IsActive name refreshes the cached state, and it does so before listeners
            // are notified, so handlers that read IsActive see the new value. Other names,
            // including the empty string sent after a factory reset, do not refresh it.
            if (property == nameof(IsActive))
            {
                this.UpdateIsActive();
            }
            // Raised only when there are subscribers. The empty string passed by
            // RestoreToFactorySettings means, by the INotifyPropertyChanged convention, that all
            // properties may have changed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
        /// <summary>
        /// Adds a new product.
        /// </summary>
        /// <returns>The instance of the added product.</returns>
        internal Product AddProduct()
        {
            // Each product is constructed with this set as its owner and then appended. Its
            // archives take part in InitializeDecryptionApi only if it is added before that method
            // first succeeds.
            Product newProduct = new Product(this);
            this.products.Add(newProduct);

            return newProduct;
        }
        /// <summary>
        /// Adds a new extension..
        /// </summary>
        /// <returns>The instance of the extension.</returns>
        internal Extension AddExtension()
        {
            // The back-reference is set before the extension is stored. The method returns it
            // typed as Extension.
            InstallationSetExtension newExtension = new InstallationSetExtension();
            newExtension.InstallationSet = this;
            this.extensions.Add(newExtension);
            return newExtension;
        }
        /// <summary>
        /// Creates an app extension owned by this set and appends it to the live list that
        /// AppExtensions and both interface views return.
        /// </summary>
        internal AppExtension AddAppExtension()
        {
            AppExtension newAppExtension = new AppExtension(this);
            this.appExtensions.Add(newAppExtension);
            return newAppExtension;
        }
        /// <summary>
        /// Activates the installation.
        /// </summary>
        internal void Activate()
        {
            // Does nothing beyond logging when CanActivate is false: it neither throws nor tells
            // the caller about that outcome. The throwing permission check is made by the explicit
            // IInstallationSet.Activate before it calls here.
            SessionManagerLogging.WriteInfoLogEntry($"Method {this.GetType().FullName}.{nameof(Activate)}: Start activating {this.RootDirectory}");
            try
            {
                // CanActivate also loads the plugin and confirms that it implements IActivate, so
                // the type test below normally succeeds.
                if (this.CanActivate)
                {
                    // Activate Plugin
                    if (this.InstallationSetPlugin is IActivate activatePlugin)
                    {
                        // Conflicting sets are collected before anything changes, and ToArray
                        // fixes that list before any of them changes state.
                        InstallationSet[] setsToDeactivate = this.InstallationSetsToDeactivateOnActivate(this).ToArray();
                        if (setsToDeactivate.Length > 0)
                        {
                            foreach (var toDeactivate in setsToDeactivate)
                            {
                                // A conflicting set that refuses deactivation is skipped silently,
                                // and activation still goes ahead.
                                if (toDeactivate.CanUserDeactivate)
                                {
                                    // Each conflicting set's Deactivate broadcasts IsActive to all
                                    // sets itself, so states are refreshed once per deactivation
                                    // and again after activation.
                                    toDeactivate.Deactivate();
                                }
                            }
                        }
                        
                        // The plugin activates this set only after every deactivatable conflicting
                        // set has been turned off.
                        activatePlugin.Activate();

                        // Every set known to the server refreshes its cached isActive and raises
                        // PropertyChanged, because activating this set can change the state that
                        // plugins report for other sets.
                        foreach (InstallationSet set in SessionManager.InstallationSets)
                        {
                            set.OnPropertyChanged(nameof(IsActive));
                        }
                    }
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry($@"Method {this.GetType().FullName}.{nameof(Activate)}: Installation can not be activated (property {nameof(this.CanActivate)} is false). Method does nothing. {this.RootDirectory}");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the root directory and display name, then rethrown
                // with throw;, which keeps the original stack trace.
                this.LogPluginException(ex);
                throw;
            }
            SessionManagerLogging.WriteInfoLogEntry($@"Method {this.GetType().FullName}.{nameof(Activate)}: End activating {this.RootDirectory}");
        }

        /// <summary>
        /// Deactivates the installation.
        /// </summary>
        internal void Deactivate()
        {
            SessionManagerLogging.WriteInfoLogEntry($@"Method {this.GetType().FullName}.{nameof(Deactivate)}: Start deactivating {this.RootDirectory}");
            try
            {
                // Gated by CanUserDeactivate. When that is false, the method logs and returns
                // without throwing, as Activate does.
                if (this.CanUserDeactivate)
                {
                    // Deactivate Plugin
                    if (this.InstallationSetPlugin is IActivate activatePlugin)
                    {
                        activatePlugin.Deactivate();
                    }
                    // All sets are notified, not just this one, because their plugins may report
                    // changed state after this deactivation.
                    foreach (InstallationSet set in this.SessionManager.InstallationSets)
                    {
                        set.OnPropertyChanged(nameof(IsActive));
                    }
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry($@"Method {this.GetType().FullName}.{nameof(Deactivate)}: Installation can not be deactivated (property {nameof(this.CanUserDeactivate)} is false). Method does nothing. {this.RootDirectory}");
                }
            }
            catch (Exception ex)
            {
                this.LogPluginException(ex);
                throw;
            }
            SessionManagerLogging.WriteInfoLogEntry($@"Method {this.GetType().FullName}.{nameof(Deactivate)}: End deactivating {this.RootDirectory}");
        }

        /// <summary>
        /// Removal is delegated to the owning server; nothing on this object changes here.
        /// </summary>
        internal void RemoveInstallationSet()
        {
            // The server receives this instance; what it does with products, plugins or caches is
            // decided there.
            SessionManager.RemoveInstallationSet(this);
        }

        /// <summary>
        /// Restores the installation to its factory settings.
        /// </summary>
        internal void RestoreToFactorySettings()
        {
            SessionManagerLogging.WriteInfoLogEntry($@"Method {this.GetType().FullName}.{nameof(RestoreToFactorySettings)}: Start.{this.RootDirectory}");
            try
            {
                // Gated by CanRestoreToFactorySettings, which requires the plugin interface and
                // write access. When that is false, the method logs and returns without throwing.
                if (this.CanRestoreToFactorySettings)
                {
                    if (this.InstallationSetPlugin is IRestoreToFactorySettings restorePlugin)
                    {
                        restorePlugin.Reset();
                        // Sends an empty property name. That name does not refresh isActive (see
                        // OnPropertyChanged), and, unlike activation, only this set is notified.
                        this.OnPropertyChanged(string.Empty);
                    }
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry($@"Method {this.GetType().FullName}.{nameof(RestoreToFactorySettings)}: Installation does not support to be restored to factory settings (property {nameof(this.CanRestoreToFactorySettings)} is false). Method does nothing. {this.RootDirectory}");
                }
            }
            catch (Exception ex)
            {
                this.LogPluginException(ex);
                throw;
            }
            SessionManagerLogging.WriteInfoLogEntry($@"Method {this.GetType().FullName}.{nameof(RestoreToFactorySettings)}: End.{this.RootDirectory}");
        }

        internal void RemoveAppExtension(AppExtension appExtension)
        {
            // A null argument, or one not in the list, is ignored. Contains and Remove both use
            // the object's equality.
            if (appExtension != null && this.appExtensions.Contains(appExtension))
            {
                this.appExtensions.Remove(appExtension);
            }

        }

        /// <summary>
        /// Add a matlab Version, that is supported for this installation
        /// </summary>
        /// <param name="matlabVersion">the common matlabVersion, e.g. 2022a</param>
        /// <param name="is64Bit">a flag, wether this is 64-bit (true) or 32-bit (false)</param>
        internal void AddSupportedMatlabVersion(string matlabVersion, bool is64Bit)
        {
            // Duplicates are allowed. LaunchForMatlabVersion only tests membership, so a duplicate
            // has no effect there.
            if (is64Bit)
            {
                this.supportedMatlabVersions64Bit.Add(matlabVersion);
            }
            else
            {
                this.supportedMatlabVersions32Bit.Add(matlabVersion);
            }
        }
        /// <summary>
        /// Remove a matlab Version from the list of supported Matlab versions (32 or 64-bit)
        /// </summary>
        /// <param name="matlabVersion">the common matlabVersion, e.g. 2022a</param>
        /// <param name="is64Bit">a flag, wether this is 64-bit (true) or 32-bit (false)</param>
        internal void RemoveSupportedMatlabVersion(string matlabVersion, bool is64Bit)
        {
            // List.Remove deletes only the first matching entry and returns quietly when there is
            // none, so a version added twice stays listed after one removal.
            if (is64Bit)
            {
                this.supportedMatlabVersions64Bit.Remove(matlabVersion);
            }
            else
            {
                this.supportedMatlabVersions32Bit.Remove(matlabVersion);
            }
        }

        /// <summary>
        /// Add a ml config (matlabenv.cmd or matlabenv.inc) path to the installation for x64
        /// </summary>
        /// <param name="path"></param>
        internal void AddMetaDataMlConfigPathX64(string path)
        {
            // Null and empty paths are dropped, so the joined string built from this list never
            // contains empty segments from it.
            if (!string.IsNullOrEmpty(path))
            {
                this.metaDataMlConfigPathX64.Add(path);
            }
        }
        /// <summary>
        /// Add a ml config (matlabenv.cmd or matlabenv.inc) path to the installation for x86
        /// </summary>
        /// <param name="path"></param>
        internal void AddMetaDataMlConfigPathX86(string path)
        {
            // Same filter as the x64 variant, applied to the separate x86 list.
            if (!string.IsNullOrEmpty(path))
            {
                this.metaDataMlConfigPathX86.Add(path);
            }
        }

        /// <summary>
        /// Combines the command file, that belongs to a specific platform, with all ml config (matlabenv.cmd or matlabenv.inc) paths for x64.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal string AppendMetaDataMlConfigPathX64(string path)
        {
            // The x64 and x86 lists are kept apart, and each wrapper joins only its own list after
            // path.
            return AppendMetaDataMlConfigPath(this.metaDataMlConfigPathX64, path);
        }
        /// <summary>
        /// Combines the command file, that belongs to a specific platform, with all ml config (matlabenv.cmd or matlabenv.inc) paths for x86.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal string AppendMetaDataMlConfigPathX86(string path)
        {
            return AppendMetaDataMlConfigPath(this.metaDataMlConfigPathX86, path);
        }

        internal void LogPluginException(Exception ex)
        {
            // Reads through the explicit interface, which returns the same backing values as the
            // internal properties.
            string rootDirectory = ((IInstallationSet)this).RootDirectory;
            string displayName = ((IInstallationSet)this).DisplayName;
            // Two entries are written: first the message with the set's context, then the full
            // exception details.
            SessionManagerLogging.WriteErrorLogEntry("Plugin threw an exception: \n" + ex.Message +
                "\n\nRoot Directory: " + rootDirectory + "\nInstallation Set: " + displayName);
            SessionManagerLogging.WriteExceptionLogEntry(isErrorLogEntry: true, message: "Exception details:", ex: ex);
        }

        internal bool DeleteDecryptedArchives(List<string> productUniqueNames, bool checkPermission)
        {
            // success starts true and is only ever cleared. One failed archive makes the whole
            // result false, while the loop still processes the remaining archives.
            var success = true;

            // This check runs before the try, so its exception propagates to the caller. Errors
            // after it are caught and logged, and give false.
            if (checkPermission && !PreconditionRequest.Instance.HasCurrentInstallationWriteAccessWithoutAdmin)
            {
                SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.DeleteDecryptedArchives: " +
                    "It is currently not allowed for this method to delete any archives. Possible reasons are e.g. that another process already " +
                    "has the right to delete archives or that conflicting processes are running. Method will throw an exception.");
                throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.DeleteDecryptedArchives: " +
                    "It is currently not allowed for this method to delete any archives. Possible reasons are e.g. that another process already " +
                    "has the right to delete archives or that conflicting processes are running. Method will throw an exception.");
            }

            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start", "DeleteDecryptedArchives");
                // Reading DecryptionApi may create the instance. If creation fails, the method
                // logs and returns false without touching any archive.
                if (this.DecryptionApi == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(typeof(InstallationSet), "No IInstallationSetArchivesAdvanced instance available for installation '" + RootDirectory + "'. Method will return false. No items will be deleted for this installation.", "DeleteDecryptedArchives");
                    return false;
                }

                var archives = DecryptionApi.AllArchives();
                // A null archive sequence is treated like a missing API: nothing is deleted and
                // false is returned.
                if (archives == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(typeof(InstallationSet), "IInstallationSetArchivesAdvanced.AllArchives() returned null. Method will return false. No items will be deleted for this installation.", "DeleteDecryptedArchives");
                    return false;
                }

                foreach (var archive in archives)
                {
                    // A null or empty name list selects every archive. Otherwise matching uses
                    // List.Contains on ProductUniqueName, which is an exact, case-sensitive
                    // comparison.
                    if (productUniqueNames == null ||
                        productUniqueNames.Count == 0 ||
                        productUniqueNames.Contains(archive.ProductUniqueName))
                    {
                        // Sinks are told about files only for archives reported as extracted, but
                        // RemoveExtracted below is called for every selected archive.
                        if (archive.ExtractionState.IsExtracted())
                        {
                            var extractedFiles = archive.ExtractionState.ExtractedFiles;
                            if (extractedFiles != null)
                            {
                                foreach (var file in extractedFiles)
                                {
                                    // FileInfo.Extension includes the leading dot, for example
                                    // ".dll" for "a.dll", and is empty for a file without one.
                                    // Sinks are looked up by that string.
                                    var fileInfo = new FileInfo(file);

                                    // Current-interface sinks are notified first, then legacy
                                    // sinks. A sink that throws is logged and stops neither the
                                    // other sinks nor the deletion.
                                    foreach (IEncryptionEvents client in EncryptionHandlerRegistrar.Instance.GetSinksForExtension(fileInfo.Extension))
                                    {
                                        try
                                        {
                                            client.OnFileRemoving(file, torneTec.SessionManager.Logging.Logger.Instance);
                                        }
                                        catch (Exception ex)
                                        {
                                            SessionManagerLogging.WriteExceptionLogEntry(typeof(InstallationSet), true, "The error occurred while calling the OnFileRemoving method on a registered client.", ex, "DeleteDecryptedArchives");
                                        }
                                    }

                                    foreach (torneTec.SessionManagerInterfaces.IEncryptionEvents legacyClient in EncryptionHandlerRegistrar.Instance.GetLegacySinksForExtension(fileInfo.Extension))
                                    {
                                        try
                                        {
                                            legacyClient.OnFileRemoving(file, torneTec.SessionManager.Logging.Logger.Instance);
                                        }
                                        catch (Exception ex)
                                        {
                                            SessionManagerLogging.WriteExceptionLogEntry(typeof(InstallationSet), true, "The error occurred while calling the OnFileRemoving method on a registered client.", ex, "DeleteDecryptedArchives");
                                        }
                                    }
                                }
                            }
                        }

                        // Runs after all sinks for the archive's files have been notified. A false
                        // result marks the whole call as failed, but the loop continues.
                        if (!archive.RemoveExtracted(true))
                        {
                            success = false;
                        }
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End", "DeleteDecryptedArchives");
            }
            catch (Exception ex)
            {
                // Any other exception is logged and gives false. Archives after the one that
                // failed are not processed.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(InstallationSet), true, ex, "DeleteDecryptedArchives");
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Runs the decryption API's extractions for this set and reports the outcome through the
        /// return value and the out parameters. Permission failures throw SessionManagerException
        /// before any work starts. Everything after that is caught, so extraction failures come
        /// back as false, with resultSummary and resultDetails filled in where the run got that
        /// far.
        /// </summary>
        internal bool PerformArchiveDecryption(bool force, Func<double, System.Threading.Tasks.Task> reportProgressCallback, out string resultSummary, out string resultDetails, out bool licenseMissing, out int extractedArchivesCount, bool checkPermission)
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", "PerformArchiveDecryption");
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), $"Passed parameter: force='{force}'.", "PerformArchiveDecryption");

            // From here on, log messages of the current managed thread are also routed to a custom
            // log file whose name is derived from this set.
            string logFileName = ExtensionMethods.DetermineDecryptionLogFileName(this);

            // Add a request to the writing to the log queue for this thread!
            SessionManagerLogging.WriteInfoLogEntry("Requesting logger to write log messages of current thread to file '" + logFileName + "'.txt.");
            torneTec.SessionManager.Logging.Logger.Instance.WriteToCustomLogFile(logFileName, System.Threading.Thread.CurrentThread.ManagedThreadId);

            // All outputs get defaults before any check, so the early return false paths below
            // leave them as empty strings, false and 0.
            resultSummary = string.Empty;
            resultDetails = string.Empty;
            licenseMissing = false;
            extractedArchivesCount = 0;
            bool success = false;

            if (checkPermission)
            {
                // Uses HasGeneralWriteAccessRight, not the installation-specific check that
                // DeleteDecryptedArchives makes.
                if (!PreconditionRequest.Instance.HasGeneralWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.PerformArchiveDecryption: " +
                        "It is currently not allowed for this method to perform any archive decryptions because this process does not have the permission. " +
                        "Possible reason is that another process already has this right. Method will throw an exception.");
                    throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.PerformArchiveDecryption: " +
                        "It is currently not allowed for this method to perform any archive decryptions because this process does not have the permission. " +
                        "Possible reason is that another process already has this right. Method will throw an exception.");
                }

                // Checked only when checkPermission is true; passing false skips both gates, this
                // one included.
                if (RunningProgramsManager.Instance.ConflictingProgramsRunning)
                {
                    // Log the current state with all running processes
                    RunningProgramsManager.Instance.WriteConflictingProgramsToLog();

                    SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.PerformArchiveDecryption: " +
                        "It is currently not allowed for this method to perform any archive decryptions because there are conflicting running programs. " +
                        "Method will throw an exception.");
                    throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.PerformArchiveDecryption: " +
                        "It is currently not allowed for this method to perform any archive decryptions because there are conflicting running programs. " +
                        "Method will throw an exception.");
                }
            }

            try
            {
                // Reading DecryptionApi may create the instance. A null result means creation
                // failed, and the method returns false with the default outputs.
                if (this.DecryptionApi == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "No IInstallationSetArchivesAdvanced instance available. Method will return false.", "PerformArchiveDecryption");
                    return false;
                }

                // This throw is inside the outer try, so the outer catch logs it and the method
                // returns false with resultSummary still empty. The exception does not reach the
                // caller.
                if (!this.DecryptionApi.IsExtractionAllowed)
                {
                    string message = "It is currently not allowed to perform an archive decryption for this torneTec installation. Probably another process is currently performing a decryption for this installation.";
                    SessionManagerLogging.WriteErrorLogEntry(this.GetType(), message, "PerformArchiveDecryption");
                    throw new SessionManagerException(message);
                }

                IExtractionResultCollection extractionResults = null;
                // Kept in a local variable so the same delegate instance can be removed again in
                // finally.
                EventHandler<ExtractionProgressEventArgs> progressHandler = null;
                try
                {
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), $"DecryptionAPI method 'PerformExtractions' will now be called to perform the decryption.", "PerformArchiveDecryption");

                    if (reportProgressCallback != null)
                    {
                        // An async lambda used as an event handler compiles to an async void
                        // method, so the event raiser does not wait for the callback's task.
                        // Exceptions from the awaited callback are caught inside the lambda.
                        progressHandler = async (_, args) =>
                            {
                                try
                                {
                                    // Example: step 3 of 10 reports 3 / 10 * 90 = 27, and step 10
                                    // of 10 reports 90. Events with step 0 are skipped, so this
                                    // phase reports values up to 90 while step does not exceed
                                    // total.
                                    if (reportProgressCallback != null && args != null && args.ExtractionArchivesSubsetStep > 0 && args.ExtractionArchivesSubsetTotal >= 0)
                                    {
                                        await reportProgressCallback((args.ExtractionArchivesSubsetStep / (double)args.ExtractionArchivesSubsetTotal) * 90);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), false, ex, "PerformArchiveDecryption");
                                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(),
                                        "The event DecryptionApi.ExtractionProgressChanged will now be ignored. No progress will be reported.",
                                        "PerformArchiveDecryption");
                                    // Clearing the captured variable makes every later event skip
                                    // the callback, so a single failure stops all further progress
                                    // reports for this call.
                                    reportProgressCallback = null;
                                }
                            };
                        this.DecryptionApi.ExtractionProgressChanged += progressHandler;
                    }

                    // force is passed straight to the API. The call blocks until the extractions
                    // finish or throw.
                    extractionResults = this.DecryptionApi.PerformExtractions(force: force);

                    // GlobalResult is tested as a flag set, so success holds whenever
                    // DECRYPTION_SUCCEEDED is among the set flags, even if other flags are set
                    // too.
                    success = extractionResults.GlobalResult.HasFlag(ExtractionResultState.DECRYPTION_SUCCEEDED);

                    if (success)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(this.GetType(), $"DecryptionAPI method 'PerformExtractions' has finished successfully. Results: IExtractResultCollection.GlobalResult = '{extractionResults.GlobalResult}', IExtractResultCollection.GlobalDisplayMessage = '{extractionResults.GlobalDisplayMessage}'.", "PerformArchiveDecryption");
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(this.GetType(), $"DecryptionAPI method 'PerformExtractions' has finished with errors. Results: IExtractResultCollection.GlobalResult = '{extractionResults.GlobalResult}', IExtractResultCollection.GlobalDisplayMessage = '{extractionResults.GlobalDisplayMessage}'.", "PerformArchiveDecryption");
                    }

                    // Count() enumerates GlobalExtractedFiles, and a null sequence counts as 0
                    // through the null-conditional operator and ??.
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), $"{extractionResults.GlobalExtractedFiles?.Count() ?? 0} files have been extracted.", "PerformArchiveDecryption");

                    resultSummary = success ? "Succeeded" : "Failed";
                    resultDetails = extractionResults.GlobalDisplayMessage;
                    // licenseMissing needs an exact match: a GlobalResult that combines
                    // LICENSE_INVALID with any other flag leaves it false.
                    licenseMissing = extractionResults.GlobalResult == ExtractionResultState.LICENSE_INVALID;
                    // The out value is the number of extracted file entries, not the number of
                    // distinct archives.
                    extractedArchivesCount = extractionResults.GlobalExtractedFiles?.Count() ?? 0;
                }
                catch (Exception ex)
                {
                    // If PerformExtractions throws, extractionResults stays null and success stays
                    // false, and the client notification below is skipped.
                    resultSummary = "Failed";
                    resultDetails = ex.Message;
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "PerformArchiveDecryption");
                }
                finally
                {
                    // The handler belongs to this call only; the API outlives it.
                    if (progressHandler != null)
                    {
                        this.DecryptionApi.ExtractionProgressChanged -= progressHandler;
                    }
                }

                // Notify all registered clients to inform about the decrypted files
                if (extractionResults != null && extractionResults.GlobalExtractedFiles != null)
                {
                    // Notification runs for any non-null result that has files, even when success
                    // is false, so sinks hear about files extracted in a partly failed run.
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), $"Notifying registered clients for {extractionResults.GlobalExtractedFiles.Count()} extracted files: Start.", "PerformArchiveDecryption");
                    
                    foreach (var file in extractionResults.GlobalExtractedFiles)
                    {
                        // The per-file try keeps one bad path, for example one that FileInfo
                        // rejects, from stopping notification for the remaining files.
                        try
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                            
                            // Current sinks are called before legacy sinks for each file, and each
                            // call is isolated by its own try.
                            foreach (IEncryptionEvents sink in torneTec.SessionManager.Services.EncryptionHandlerRegistrar.Instance.GetSinksForExtension(fileInfo.Extension))
                            {
                                try
                                {
                                    sink.OnFileDecrypted(file, torneTec.SessionManager.Logging.Logger.Instance);
                                }
                                catch(Exception ex)
                                {
                                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, "An error occurred while calling the OnFileDecrypted method on a registered client.", ex: ex, "PerformArchiveDecryption");
                                }
                            }

                            foreach (torneTec.SessionManagerInterfaces.IEncryptionEvents legacySink in torneTec.SessionManager.Services.EncryptionHandlerRegistrar.Instance.GetLegacySinksForExtension(fileInfo.Extension))
                            {
                                try
                                {
                                    legacySink.OnFileDecrypted(file, torneTec.SessionManager.Logging.Logger.Instance);
                                }
                                catch(Exception ex)
                                {
                                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, "An error occurred while calling the OnFileDecrypted method on a registered client.", ex: ex, "PerformArchiveDecryption");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, "The exception occurred while processing file '" + file + "'.", ex: ex, "PerformArchiveDecryption");
                        }
                    }
                    
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Notifying registered clients for ectracted files: End.", "PerformArchiveDecryption");
                }

                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", "PerformArchiveDecryption");
            }
            catch (Exception ex)
            {
                // Logs and returns whatever success holds at this point, with the out parameters
                // as far as they were assigned.
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), isErrorLogEntry: true, ex: ex, "PerformArchiveDecryption");
            }

            return success;
        }

        #region IInstallationSet (explicit)
        /// <summary>
        /// The explicit IInstallationSet members mostly forward to the internal properties, so both
        /// views read the same fields.
        /// </summary>
        string IInstallationSet.DisplayName
        {
            get
            {
                return this.DisplayName;
            }
        }

        string IInstallationSet.Description
        {
            get
            {
                return this.Description;
            }
        }

        string IInstallationSet.GUID
        {
            get
            {
                return this.Guid;
            }
        }

        string IInstallationSet.Release
        {
            get
            {
                return this.Release;
            }
        }

        IEnumerable<IProduct> IInstallationSet.Products
        {
            get
            {
                // Exposes the live product list through the interface, typed as
                // IEnumerable<IProduct>.
                return this.products;
            }
        }

        InstallationSetKind IInstallationSet.Type
        {
            get
            {
                return this.Type;
            }
        }

        bool IInstallationSet.IsActive
        {
            get
            {
                return this.IsActive;
            }
        }

        IEnumerable<string> IInstallationSet.FileAssociations
        {
            get
            {
                // Null when the plugin is missing, does not implement IActivate, or throws, so
                // callers must handle a null sequence.
                IEnumerable<string> fileAssociations = null;
                try
                {
                    if (this.InstallationSetPlugin is IActivate activatePlugin)
                    {
                        fileAssociations = activatePlugin.FileAssociations;
                    }
                }
                catch (Exception ex)
                {
                    this.LogPluginException(ex);
                }
                return fileAssociations;
            }
        }

        bool IInstallationSet.IsPreRelease
        {
            get
            {
                return this.IsPreRelease;
            }
        }

        MlPlatformSupport IInstallationSet.MlPlatformSupport
        {
            get
            {
                return this.MlPlatformSupport;
            }
        }

        bool IInstallationSet.StartMenuEntry
        {
            get
            {
                // Defaults to true when the plugin is missing, is not IActivate, or throws while
                // being queried.
                bool startMenuEntry = true;
                try
                {
                    if (this.InstallationSetPlugin is IActivate activatePlugin)
                    {
                        startMenuEntry = activatePlugin.StartMenuEntry;
                    }
                }
                catch (Exception ex)
                {
                    this.LogPluginException(ex);
                }
                return startMenuEntry;
            }
        }

        IEnumerable<string> IInstallationSet.DefaultAutomationServer
        {
            get
            {
                // Null under the same conditions as FileAssociations; plugin exceptions are
                // logged, not thrown.
                IEnumerable<string> defaultAutomationServer = null;
                try
                {
                    if (this.InstallationSetPlugin is IActivate activatePlugin)
                    {
                        defaultAutomationServer = activatePlugin.DefaultAutomationServer;
                    }
                }
                catch (Exception ex)
                {
                    this.LogPluginException(ex);
                }
                return defaultAutomationServer;
            }
        }

        /// <summary>
        /// Returns the list that Activate acts on, before Activate applies its CanUserDeactivate
        /// filter to each entry.
        /// </summary>
        IEnumerable<IInstallationSet> IInstallationSet.InstallationSetsToDeactivateOnActivate => this.InstallationSetsToDeactivateOnActivate(this);

        void IInstallationSet.Activate()
        {
            // The public entry point checks write access first and throws SessionManagerException.
            // The internal Activate then applies CanActivate, which checks write access again and
            // returns quietly when it is false.
            if (!this.HasWriteAccessForActivation(true))
            {
                SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.Activate: " +
                    "It is currently not allowed for this method to activate any installations. Method will throw an exception.");
                throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.Activate: " +
                    "It is currently not allowed for this method to activate any installations. Method will throw an exception.");
            }

            this.Activate();
        }

        void IInstallationSet.Deactivate()
        {
            // Same pattern as Activate: a missing write access throws here, and other refusals
            // only log inside the internal Deactivate.
            if (!this.HasWriteAccessForActivation(true))
            {
                SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.Deactivate: " +
                    "It is currently not allowed for this method to deactivate any installations. Method will throw an exception.");
                throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.Deactivate: " +
                    "It is currently not allowed for this method to deactivate any installations. Method will throw an exception.");
            }

            this.Deactivate();
        }

        bool IInstallationSet.CanUserDeactivate
        {
            get
            {
                return this.CanUserDeactivate;
            }
        }

        void IInstallationSet.RestoreToFactorySettings()
        {
            // Uses HasWriteAccessForRestore, the same check that CanRestoreToFactorySettings makes
            // inside the internal method.
            if (!this.HasWriteAccessForRestore(true))
            {
                SessionManagerLogging.WriteErrorLogEntry(@"Error at method torneTec.SessionManager.InstallationSet.RestoreToFactorySettings: " +
                    "It is currently not allowed for this method to restore any installations. Method will throw an exception.");
                throw new SessionManagerException(@"Error at method torneTec.SessionManager.InstallationSet.RestoreToFactorySettings: " +
                    "It is currently not allowed for this method to restore any installations. Method will throw an exception.");
            }

            this.RestoreToFactorySettings();
        }

        bool IInstallationSet.CanActivate
        {
            get
            {
                return this.CanActivate;
            }
        }

        bool IInstallationSet.CanRestoreToFactorySettings
        {
            get
            {
                return this.CanRestoreToFactorySettings;
            }
        }

        string IInstallationSet.RootDirectory
        {
            get
            {
                return this.RootDirectory;
            }
        }

        string IInstallationSet.Version
        {
            get
            {
                return this.Version;
            }
        }

        string IInstallationSet.InstallationDate
        {
            get
            {
                return this.Date;
            }
        }

        IEnumerable<IInstallationSetExtension> IInstallationSet.InstallationSetExtensions
        {
            get
            {
                return this.InstallationSetExtensions;
            }
        }

        IEnumerable<string> IInstallationSet.LicenseFilePaths
        {
            get
            {
                // The same mutable list as LicenseFilePaths, exposed as a read-only sequence only
                // by its type.
                return this.licenseFilePaths;
            }
        }



        string IInstallationSet.OperatingSystem
        {
            get
            {
                return this.OperatingSystem;
            }
        }

        string IInstallationSet.SetupBuildNumber
        {
            get
            {
                return this.SetupBuildNumber;
            }
        }

        string IInstallationSet.InstallationUser
        {
            get
            {
                return this.User;
            }
        }

        bool IInstallationSet.LaunchForMatlabVersion(string matlabVersion, bool is64Bit)
        {
            // Exact, case-sensitive membership test on the list for the requested bitness. For
            // example, "2022a" added only for 64-bit returns true only when is64Bit is true.
            if (is64Bit)
            {
                return this.supportedMatlabVersions64Bit.Contains(matlabVersion);
            }
            return this.supportedMatlabVersions32Bit.Contains(matlabVersion);
        }

        string IInstallationSet.LeastSupportedMatlabVersion32Bit
        {
            get
            {
                string leastSupportedMatlabVersion32Bit = string.Empty;
                // Picks the 32-bit value and falls back to the common LeastSupportedMatlabVersion
                // when it is null or empty. Example: ML32ONLYMERGED with an empty
                // LeastSupportedMatlabVersion32 and a LeastSupportedMatlabVersion of "2019b" gives
                // "2019b".
                switch (this.MlPlatformSupport)
                {
                    case MlPlatformSupport.ML32ONLYMERGED:
                    case MlPlatformSupport.MLX64ANDX86MERGED:
                        leastSupportedMatlabVersion32Bit = this.LeastSupportedMatlabVersion32;
                        if (string.IsNullOrEmpty(leastSupportedMatlabVersion32Bit))
                        {
                            leastSupportedMatlabVersion32Bit = this.LeastSupportedMatlabVersion;
                        }
                        break;
                    // With separate target files, the 32-bit value is returned only on a PC32Bit
                    // platform. Any other PlatformType yields an empty string.
                    case MlPlatformSupport.ML32ONLYSEPARATETARGETFILES:
                        if (this.PlatformType == PlatformType.PC32Bit)
                        {
                            leastSupportedMatlabVersion32Bit = this.LeastSupportedMatlabVersion32;
                            if (string.IsNullOrEmpty(leastSupportedMatlabVersion32Bit))
                            {
                                leastSupportedMatlabVersion32Bit = this.LeastSupportedMatlabVersion;
                            }
                        }
                        break;
                    default:
                        // cases NONE and X64ONLY are handled here
                        leastSupportedMatlabVersion32Bit = string.Empty;
                        break;
                }
                return leastSupportedMatlabVersion32Bit;
            }
        }

        string IInstallationSet.LeastSupportedMatlabVersion64Bit
        {
            get
            {
                string leastSupportedMatlabVersion64Bit = string.Empty;
                // Mirrors the 32-bit getter for X64ONLY and MLX64ANDX86MERGED, with the same
                // fallback to the common value.
                switch (this.MlPlatformSupport)
                {
                    case MlPlatformSupport.X64ONLY:
                    case MlPlatformSupport.MLX64ANDX86MERGED:
                        leastSupportedMatlabVersion64Bit = this.LeastSupportedMatlabVersion64;
                        if (string.IsNullOrEmpty(leastSupportedMatlabVersion64Bit))
                        {
                            leastSupportedMatlabVersion64Bit = this.LeastSupportedMatlabVersion;
                        }
                        break;
                    // Same enum case as in the 32-bit getter, but here a value is produced only
                    // for PC64Bit. For this case, at most one of the two getters returns a
                    // non-empty string for a given set.
                    case MlPlatformSupport.ML32ONLYSEPARATETARGETFILES:
                        if (this.PlatformType == PlatformType.PC64Bit)
                        {
                            leastSupportedMatlabVersion64Bit = this.LeastSupportedMatlabVersion64;

                            if (string.IsNullOrEmpty(leastSupportedMatlabVersion64Bit))
                            {
                                leastSupportedMatlabVersion64Bit = this.LeastSupportedMatlabVersion;
                            }
                        }
                        break;
                    default:
                        // case NONE and ML32ONLYMERGED are handled here
                        leastSupportedMatlabVersion64Bit = string.Empty;
                        break;
                }
                return leastSupportedMatlabVersion64Bit;
            }
        }

        int IInstallationSet.MajorVersion
        {
            get
            {
                return this.MajorVersion;
            }
        }

        int IInstallationSet.MinorVersion
        {
            get
            {
                return this.MinorVersion;
            }
        }

        int IInstallationSet.MaintenanceVersion
        {
            get
            {
                return this.MaintenanceVersion;
            }
        }

        int IInstallationSet.BuildVersion
        {
            get
            {
                return this.BuildVersion;
            }
        }

        /// <summary>
        /// Returns the live backing list that AddSupportedMatlabVersion and
        /// RemoveSupportedMatlabVersion change.
        /// </summary>
        IEnumerable<string> IInstallationSet.SupportedMatlabVersions32Bit
        {
            get
            {
                return this.supportedMatlabVersions32Bit;
            }
        }

        IEnumerable<string> IInstallationSet.SupportedMatlabVersions64Bit
        {
            get
            {
                return this.supportedMatlabVersions64Bit;
            }
        }

        PlatformType IInstallationSet.PlatformType
        {
            get
            {
                return this.PlatformType;
            }
        }

        IEnumerable<IAppExtension> IInstallationSet.AppExtensions
        {
            get
            {
                return this.appExtensions;
            }
        }
        #endregion

        #region IInstallationSet (explicit legacy)

        /// <summary>
        /// The legacy members forward either to the internal properties or to the current explicit
        /// implementation.
        /// </summary>
        string torneTec.SessionManagerInterfaces.IInstallationSet.DisplayName
        {
            get
            {
                return this.DisplayName;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.Description
        {
            get
            {
                return this.Description;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.GUID
        {
            get
            {
                return this.Guid;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.Release
        {
            get
            {
                return this.Release;
            }
        }

        IEnumerable<torneTec.SessionManagerInterfaces.IProduct> torneTec.SessionManagerInterfaces.IInstallationSet.Products
        {
            get
            {
                return this.products;
            }
        }

        torneTec.SessionManagerInterfaces.Enums.InstallationSetKind torneTec.SessionManagerInterfaces.IInstallationSet.Type
        {
            get
            {
                // Converted by a cast, which maps by underlying numeric value, not by name; the
                // two enums must keep matching values.
                return (torneTec.SessionManagerInterfaces.Enums.InstallationSetKind)this.Type;
            }
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.IsActive
        {
            get
            {
                return this.IsActive;
            }
        }

        IEnumerable<string> torneTec.SessionManagerInterfaces.IInstallationSet.FileAssociations
        {
            get
            {
                // Goes through the current interface, so the same null result and exception
                // logging apply.
                return ((IInstallationSet)this).FileAssociations;
            }
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.IsPreRelease
        {
            get
            {
                return this.IsPreRelease;
            }
        }

        torneTec.SessionManagerInterfaces.Enums.MlPlatformSupport torneTec.SessionManagerInterfaces.IInstallationSet.MlPlatformSupport
        {
            get
            {
                return (torneTec.SessionManagerInterfaces.Enums.MlPlatformSupport)this.MlPlatformSupport;
            }
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.StartMenuEntry
        {
            get
            {
                return ((IInstallationSet)this).StartMenuEntry;
            }
        }

        IEnumerable<string> torneTec.SessionManagerInterfaces.IInstallationSet.DefaultAutomationServer
        {
            get
            {
                return ((IInstallationSet)this).DefaultAutomationServer;
            }
        }

        /// <summary>
        /// Returns the same List&lt;InstallationSet&gt;, typed covariantly as the legacy interface.
        /// </summary>
        IEnumerable<torneTec.SessionManagerInterfaces.IInstallationSet> torneTec.SessionManagerInterfaces.IInstallationSet.InstallationSetsToDeactivateOnActivate => this.InstallationSetsToDeactivateOnActivate(this);

        /// <summary>
        /// Legacy calls go through the current explicit method, so the write-access check and its
        /// exception apply to them as well.
        /// </summary>
        void torneTec.SessionManagerInterfaces.IInstallationSet.Activate()
        {
            ((IInstallationSet)this).Activate();
        }

        void torneTec.SessionManagerInterfaces.IInstallationSet.Deactivate()
        {
            ((IInstallationSet)this).Deactivate();
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.CanUserDeactivate
        {
            get
            {
                return this.CanUserDeactivate;
            }
        }

        void torneTec.SessionManagerInterfaces.IInstallationSet.RestoreToFactorySettings()
        {
            ((IInstallationSet)this).RestoreToFactorySettings();
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.CanActivate
        {
            get
            {
                return this.CanActivate;
            }
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.CanRestoreToFactorySettings
        {
            get
            {
                return this.CanRestoreToFactorySettings;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.RootDirectory
        {
            get
            {
                return this.RootDirectory;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.Version
        {
            get
            {
                return this.Version;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.InstallationDate
        {
            get
            {
                return this.Date;
            }
        }

        IEnumerable<torneTec.SessionManagerInterfaces.IInstallationSetExtension> torneTec.SessionManagerInterfaces.IInstallationSet.InstallationSetExtensions
        {
            get
            {
                return this.InstallationSetExtensions;
            }
        }

        IEnumerable<string> torneTec.SessionManagerInterfaces.IInstallationSet.LicenseFilePaths
        {
            get
            {
                return this.licenseFilePaths;
            }
        }

        IEnumerable<torneTec.SessionManagerInterfaces.ILicense> torneTec.SessionManagerInterfaces.IInstallationSet.Licenses
        {
            get
            {
                // Always null; callers of the legacy interface get no license objects.
                return null;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.OperatingSystem
        {
            get
            {
                return this.OperatingSystem;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.SetupBuildNumber
        {
            get
            {
                return this.SetupBuildNumber;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.InstallationUser
        {
            get
            {
                return this.User;
            }
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.LaunchForMatlabVersion(string matlabVersion, bool is64Bit)
        {
            return ((IInstallationSet)this).LaunchForMatlabVersion(matlabVersion, is64Bit);
        }


        /// <summary>
        /// Does nothing, which matches CanRemove returning false below.
        /// </summary>
        void torneTec.SessionManagerInterfaces.IInstallationSet.Remove()
        {
        }

        bool torneTec.SessionManagerInterfaces.IInstallationSet.CanRemove
        {
            get
            {
                // Always false, so legacy callers never see this set as removable.
                return false;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.LeastSupportedMatlabVersion32Bit
        {
            get
            {
                // Forwards to the current getter, so the MlPlatformSupport and PlatformType rules
                // apply unchanged.
                return ((IInstallationSet)this).LeastSupportedMatlabVersion32Bit;
            }
        }

        string torneTec.SessionManagerInterfaces.IInstallationSet.LeastSupportedMatlabVersion64Bit
        {
            get
            {
                return ((IInstallationSet)this).LeastSupportedMatlabVersion64Bit;
            }
        }

        int torneTec.SessionManagerInterfaces.IInstallationSet.MajorVersion
        {
            get
            {
                return this.MajorVersion;
            }
        }

        int torneTec.SessionManagerInterfaces.IInstallationSet.MinorVersion
        {
            get
            {
                return this.MinorVersion;
            }
        }

        int torneTec.SessionManagerInterfaces.IInstallationSet.MaintenanceVersion
        {
            get
            {
                return this.MaintenanceVersion;
            }
        }

        int torneTec.SessionManagerInterfaces.IInstallationSet.BuildVersion
        {
            get
            {
                return this.BuildVersion;
            }
        }

        IEnumerable<string> torneTec.SessionManagerInterfaces.IInstallationSet.SupportedMatlabVersions32Bit
        {
            get
            {
                return this.supportedMatlabVersions32Bit;
            }
        }

        IEnumerable<string> torneTec.SessionManagerInterfaces.IInstallationSet.SupportedMatlabVersions64Bit
        {
            get
            {
                return this.supportedMatlabVersions64Bit;
            }
        }

        torneTec.SessionManagerInterfaces.Enums.PlatformType torneTec.SessionManagerInterfaces.IInstallationSet.PlatformType
        {
            get
            {
                // Cast by numeric value between the two PlatformType enums, like the other legacy
                // enum conversions.
                return (torneTec.SessionManagerInterfaces.Enums.PlatformType)this.PlatformType;
            }
        }

        IEnumerable<torneTec.SessionManagerInterfaces.IAppExtension> torneTec.SessionManagerInterfaces.IInstallationSet.AppExtensions
        {
            get
            {
                return this.appExtensions;
            }
        }

        #endregion

        /// <summary>
        /// Loads on first read. It returns null if the assembly is missing, has no usable
        /// SupportPlugin type, or failed to load, and it keeps returning null from then on.
        /// </summary>
        ISupportPlugin ISupportPluginAccess.SupportPlugin
        {
            get
            {
                this.EnsureSupportPluginLoaded();
                return this.supportPluginInterface;
            }
        }
    }
}
