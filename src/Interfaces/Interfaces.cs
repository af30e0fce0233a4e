/*
 * Declares the public contract of the session manager. ISessionManager is set up with Initialize,
 * or with RestrictedInitialize for one root directory, and then hands out installation sets.
 * Products, extensions and app extensions carry a reference back to their set or product, so
 * callers can walk the graph in both directions. A startup check returns IProductStartupInfo both
 * from the manager and from a product, and logging goes through ILogging. ILogging's entries are
 * ILogItem records, and encryption event handlers receive it on every call.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Enums;

namespace torneTec.SessionManager.Interfaces
{
    /// <summary>
    /// Finds the installation sets on this machine and answers questions about their products.
    /// </summary>
    public interface ISessionManager
    {
        void Initialize();
        /// <summary>
        /// Takes a single root directory; the example program creates a fresh manager for each root
        /// it is given.
        /// </summary>
        void RestrictedInitialize(string installationSetRootDirectory);
        IEnumerable<IInstallationSet> InstallationSets { get; }
        /// <summary>
        /// The set is named by its GUID string, the form IInstallationSet.GUID exposes, rather than
        /// by an IInstallationSet.
        /// </summary>
        IProductStartupInfo CanStartProduct(string installationSetGuid, string productName);
    }

    /// <summary>
    /// One installation of the product family with its products, extensions and activation state.
    /// </summary>
    public interface IInstallationSet
    {
        string DisplayName { get; }
        string Description { get; }
        string GUID { get; }
        string Release { get; }
        IEnumerable<IProduct> Products { get; }
        /// <summary>
        /// Returns the fine-grained InstallationSetKind, not ApiInstallationType.
        /// </summary>
        InstallationSetKind Type { get; }
        bool IsActive { get; }
        IEnumerable<string> FileAssociations { get; }
        bool IsPreRelease { get; }
        MlPlatformSupport MlPlatformSupport { get; }
        bool StartMenuEntry { get; }
        IEnumerable<string> DefaultAutomationServer { get; }
        IEnumerable<IInstallationSet> InstallationSetsToDeactivateOnActivate { get; }
        /// <summary>
        /// Activate, Deactivate and RestoreToFactorySettings each have a matching flag:
        /// CanActivate, CanUserDeactivate and CanRestoreToFactorySettings. Nothing in these
        /// signatures ties an action to its flag.
        /// </summary>
        void Activate();
        void Deactivate();
        bool CanUserDeactivate { get; }
        void RestoreToFactorySettings();
        bool CanActivate { get; }
        bool CanRestoreToFactorySettings { get; }
        string RootDirectory { get; }
        /// <summary>
        /// The version is exposed both as this string and as the four int components further down.
        /// </summary>
        string Version { get; }
        /// <summary>
        /// A string rather than a DateTime, so callers parse it themselves.
        /// </summary>
        string InstallationDate { get; }
        IEnumerable<IInstallationSetExtension> InstallationSetExtensions { get; }
        IEnumerable<string> LicenseFilePaths { get; }
        string OperatingSystem { get; }
        string SetupBuildNumber { get; }
        string InstallationUser { get; }
        /// <summary>
        /// The MATLAB version is a string plus a bitness flag, matching the per-bitness split of
        /// the supported-version lists below.
        /// </summary>
        bool LaunchForMatlabVersion(string matlabVersion, bool is64Bit);
        string LeastSupportedMatlabVersion32Bit { get; }
        string LeastSupportedMatlabVersion64Bit { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        IEnumerable<string> SupportedMatlabVersions32Bit { get; }
        IEnumerable<string> SupportedMatlabVersions64Bit { get; }
        /// <summary>
        /// Holds one of two values; the enum's other names are aliases of those two.
        /// </summary>
        PlatformType PlatformType { get; }
        IEnumerable<IAppExtension> AppExtensions { get; }
    }

    /// <summary>
    /// A product of an installation set.
    /// </summary>
    public interface IProduct
    {
        string InstallationDate { get; }
        IEnumerable<IProductExtension> ProductExtensions { get; }
        string InstallationUser { get; }
        bool IsRunning { get; }
        string UniqueName { get; }
        string DisplayName { get; }
        string Description { get; }
        string Version { get; }
        /// <summary>
        /// Back reference to the owning set, so a product can be traced to its set.
        /// </summary>
        IInstallationSet InstallationSet { get; }
        bool DependsOnMatlab { get; }
        string GetProductMatlabIntegrationFolder();
        string RootDirectory { get; }
        /// <summary>
        /// Same result type as ISessionManager.CanStartProduct.
        /// </summary>
        IProductStartupInfo CanStart { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        string Tag { get; }
        IEnumerable<IEncryptedArchive> EncryptedArchives { get; }
    }

    /// <summary>
    /// Semicolon-separated MATLAB configuration folders of a product, per MATLAB bitness.
    /// </summary>
    public interface IMatlabConfigPath
    {
        string ConfigPathForMatlabX64 { get; }
        string ConfigPathForMatlabX86 { get; }
    }

    /// <summary>
    /// Whether a product can start, and why not.
    /// </summary>
    public interface IProductStartupInfo
    {
        bool CanStart { get; }
        string StartupRejectionReason { get; }
    }

    /// <summary>
    /// Further startup information, looked up by key.
    /// </summary>
    public interface IProductStartupAdditonalInfo
    {
        IEnumerable<object> AvailableKeys { get; }
        /// <summary>
        /// Keys are untyped objects; AvailableKeys lists the ones this instance offers.
        /// </summary>
        object GetInfoItem(object key);
    }

    /// <summary>
    /// A patch, hotfix, service pack or add-on installed on top of an installation.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// The date is a string, not a DateTime.
        /// </summary>
        string Date { get; }
        string Version { get; }
        string IssueId { get; }
        /// <summary>
        /// Uses Interfaces.Enums.ExtensionKind, whose default value is Undefined. The Configuration
        /// enum of the same name starts at Patch instead.
        /// </summary>
        ExtensionKind Kind { get; }
        string User { get; }
    }

    public interface IProductExtension : IExtension
    {
        /// <summary>
        /// Back reference to the product this extension belongs to.
        /// </summary>
        IProduct Product { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        /// <summary>
        /// Beyond the four usual components, a sub-build and three level counters are exposed as
        /// ints.
        /// </summary>
        int SubBuildVersion { get; }
        int PatchLevel { get; }
        int HotfixLevel { get; }
        int ServicePackLevel { get; }
    }

    public interface IInstallationSetExtension : IExtension
    {
        /// <summary>
        /// The only member added to IExtension is the link back to the owning set.
        /// </summary>
        IInstallationSet InstallationSet { get; }
    }

    /// <summary>
    /// An extension of an application, shipped by an installation set.
    /// </summary>
    public interface IAppExtension
    {
        string Description { get; }
        string DisplayName { get; }
        IInstallationSet InstallationSet { get; }
        string RelConfigPath { get; }
        string RootPath { get; }
        string UniqueName { get; }
        /// <summary>
        /// A System.Version here, unlike the string versions of sets and products.
        /// </summary>
        Version Version { get; }
        IEnumerable<IApplication> Applications { get; }
    }

    public interface IApplication
    {
        string Description { get; }
        string DisplayName { get; }
        string UniqueName { get; }
        /// <summary>
        /// An application may list several ranges, each of which can be an exclusion.
        /// </summary>
        IEnumerable<IVersionRange> Versions { get; }
    }

    /// <summary>
    /// A range of versions; a null limit is unlimited.
    /// </summary>
    public interface IVersionRange
    {
        Version DotRange { get; }
        bool IsDotRange { get; }
        bool IsLowerBoundaryUnlimited { get; }
        bool IsLowerLimitIncluded { get; }
        bool IsUpperBoundaryUnlimited { get; }
        bool IsUpperLimitIncluded { get; }
        /// <summary>
        /// Either limit may be null, and the matching Unlimited flag reports that case.
        /// </summary>
        Version LowerLimit { get; }
        Version UpperLimit { get; }
        bool IsAllRange { get; }
        bool IsExclusion { get; }
    }

    public interface IAppExtensionQuery
    {
        IEnumerable<IAppExtension> GetAllAppExtensions();
        /// <summary>
        /// The version overloads take System.Version; the name-only overload takes no version at
        /// all.
        /// </summary>
        IEnumerable<IAppExtension> GetAppExtensions(string extensionName, Version extensionVersion);
        IEnumerable<IAppExtension> GetAppExtensions(string extensionName);
        IEnumerable<IAppExtension> GetAppExtensionsCompatibleWithApplication(string appName, Version appVersion);
        IEnumerable<IAppExtension> GetAppExtensionsForApplicationNeglectAppVersion(string appName);
        /// <summary>
        /// Takes both a lower and an upper extension version.
        /// </summary>
        IEnumerable<IAppExtension> GetAppExtensionsFromVersionToVersion(string extensionName, Version extensionVersionLowerLimit, Version extensionVersionUpperLimit);
        IEnumerable<IAppExtension> GetAppExtensionsWithVersionGreaterEqualThan(string extensionName, Version extensionVersion);
        IEnumerable<IAppExtension> GetAppExtensionsWithVersionGreaterThan(string extensionName, Version extensionVersion);
    }

    /// <summary>
    /// An encrypted archive of a product and where it is extracted to.
    /// </summary>
    public interface IEncryptedArchive
    {
        string SourcePath { get; }
        string TargetFolderPath { get; }
        /// <summary>
        /// Defaults to Unknown, the first value of EncryptedArchiveState.
        /// </summary>
        EncryptedArchiveState State { get; }
    }

    /// <summary>
    /// Told about each file that an archive decryption writes or that is about to be removed.
    /// </summary>
    public interface IEncryptionEvents
    {
        /// <summary>
        /// Each event passes the logger to write to, so a handler needs no logger of its own.
        /// </summary>
        void OnFileDecrypted(string file, ILogging logger);
        void OnFileRemoving(string file, ILogging logger);
    }

    public interface ILogging
    {
        bool Enabled { get; set; }
        IEnumerable<ILogItem> LogItems { get; }
        string LogFilePath { get; }
        /// <summary>
        /// Save and SaveAs report their outcome as a bool.
        /// </summary>
        bool Save();
        bool SaveAs(string path);
        /// <summary>
        /// The error flag lets an exception be recorded without marking it as an error.
        /// </summary>
        void LogException(bool error, string message, Exception ex);
        void LogInfo(string message);
        void LogError(string message);
        /// <summary>
        /// Records a message together with the user's response and an error flag.
        /// </summary>
        void LogUserResponse(string message, bool error, string userResponse);
    }

    public interface ILogItem
    {
        bool Error { get; }
        string ExceptionInfo { get; }
        string Message { get; }
        /// <summary>
        /// The timestamp is kept as a string.
        /// </summary>
        string Timestamp { get; }
        string UserResponse { get; }
    }
}
