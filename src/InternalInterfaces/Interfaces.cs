/*
 * Declares the internal, writable counterparts of the session manager's data model, which form a
 * tree. A server adds installation sets and dongles. An installation set adds products, licenses,
 * app extensions and extensions. An app extension adds applications, and an application adds
 * version ranges. Each Add method hands back the child through its internal interface so its
 * setters can be filled in. Read-only collections such as Licenses and InstallationSetExtensions
 * are typed with the public interfaces from SessionManagerInterfaces.
 */
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Enums;
using System.Collections.Generic;

namespace torneTec.SessionManager.InternalInterfaces
{
	internal interface IAppExtensionInternal
	{
		string UniqueName { get; set; }
		string DisplayName { get; set; }
		string Description { get; set; }
		/// <summary>
		/// The version is set as four separate integer parts through one call rather than through a
		/// string property.
		/// </summary>
		void SetVersion(int major, int minor, int maintenance, int build);
		string RelConfigPath { get; set; }
		IApplicationInternal AddApplication();
        /// <summary>
        /// Takes the same internal interface that AddApplication returns.
        /// </summary>
        void RemoveApplication(IApplicationInternal application);
	}

	internal interface IApplicationInternal
	{
		string UniqueName { get; set; }
		string DisplayName { get; set; }
		string Description { get; set; }
		IVersionRangeInternal AddVersionRange();
        void RemoveVersionRange(IVersionRangeInternal versionRange);
	}

	internal interface IDongleInternal
	{
		/// <summary>
		/// A dongle's serial number is held as two integers, a high part and a low part, next to
		/// its license identification number.
		/// </summary>
		int SerialHigh { get; set; }
		int SerialLow { get; set; }
		int LicenseIdentificationNumber { get; set; }
	}

	internal interface IExtensionInternal
	{
		ExtensionKind Kind { get; set; }
		string IssueId { get; set; }
		string Version { get; set; }
		string User { get; set; }
		string Date { get; set; }
		/// <summary>
		/// Licenses are read through the public ILicense type, while AddLicense returns the
		/// writable ILicenseInternal.
		/// </summary>
		IEnumerable<ILicense> Licenses { get; }
		ILicenseInternal AddLicense();
	}

	internal interface IInstallationSetExtensionInternal : IExtensionInternal
	{
		IInstallationSet InstallationSet { get; set; }
	}

	internal interface IInstallationSetInternal
	{
		void RemoveInstallationSet();
		IProductInternal AddProduct();
		ILicenseInternal AddLicense();
		/// <summary>
		/// Returns the same internal license type as AddLicense, but through a separate method.
		/// </summary>
		ILicenseInternal AddLicenseAccessor();
		IAppExtensionInternal AddAppExtension();
		void RemoveAppExtension(IAppExtensionInternal appExtension);
		string DisplayName { get; set; }
		string Description { get; set; }
		string GUID { get; set; }
		string Release { get; set; }
		InstallationSetKind Type { get; set; }
        torneTec.SessionManagerInterfaces.Plugins.IInstallationSet InstallationSetPlugin { get; set; }
		string RootDirectory { get; set; }
		string Version { get; set; }
		string Date { get; set; }
		IEnumerable<IInstallationSetExtension> InstallationSetExtensions { get; }
		IEnumerable<ILicense> Licenses { get; }
		IList<string> LicenseFilePaths { get; }
		string OperatingSystem { get; set; }
		string SetupBuildNumber { get; set; }
		string User { get; set; }
		void RefreshLicenseInformation();
		/// <summary>
		/// Each call records one supported version together with a flag for 64-bit.
		/// </summary>
		void AddSupportedMatlabVersion(string matlabVersion, bool is64Bit);
		string LeastSupportedMatlabVersion { get; set; }
		string LeastSupportedMatlabVersion32 { get; set; }
		string LeastSupportedMatlabVersion64 { get; set; }
		IExtensionInternal AddExtension();
		int MajorVersion { get; set; }
		int MinorVersion { get; set; }
		int MaintenanceVersion { get; set; }
		int BuildVersion { get; set; }
		PlatformType PlatformType { get; set; }
		bool IsPreRelease { get; set; }
		MlPlatformSupport MlPlatformSupport { get; set; }

		/// <summary>
		/// The Add methods return nothing, while the Append methods below take the same path
		/// argument and return a string.
		/// </summary>
		void AddMetaDataMlConfigPathX86(string path);
		void AddMetaDataMlConfigPathX64(string path);
		string AppendMetaDataMlConfigPathX86(string path);
		string AppendMetaDataMlConfigPathX64(string path);
	}

	internal interface IInstallationSetServerInternal
	{
		IInstallationSetInternal AddInstallationSet();
		IDongleInternal AddDongle();
		/// <summary>
		/// A separate call from AddDongle that signals the dongle information could not be read.
		/// </summary>
		void ReadDongleInfoFailed();
	}

	internal interface ILicenseInternal
	{
		string Name { get; set; }
		string Type { get; set; }
		string ExpirationDate { get; set; }
		string IdentificationNumber { get; set; }
		string Version { get; set; }
		string Info { get; set; }
		bool IsActive { get; set; }
		bool IsExpired { get; set; }
		string Kind { get; set; }

		/// <summary>
		/// Sets every license field in one call. The parameter order differs from the property
		/// order: info comes before type, and kind comes after type.
		/// </summary>
		void Initialize(string name, string expirationDate, string licenseIdentificationNumber, string version, string info, string type, string kind,
			bool isActive, bool isExpired);
	}

	internal interface IProductExtensionInternal
	{
		IProduct Product { get; set; }
		int MajorVersion { get; set; }
		int MinorVersion { get; set; }
		int MaintenanceVersion { get; set; }
		int BuildVersion { get; set; }
		int SubBuildVersion { get; set; }
		int PatchLevel { get; set; }
		int HotfixLevel { get; set; }
		int ServicePackLevel { get; set; }
	}

	internal interface IProductInternal
	{
		string RootDirectory { get; set; }
		string UniqueName { get; set; }
		string DisplayName { get; set; }
		string Description { get; set; }
		string Version { get; set; }
		string Date { get; set; }
		IEnumerable<ILicense> Licenses { get; }
		IEnumerable<IProductExtension> ProductExtensions { get; }
		string User { get; set; }
		IProductExtensionInternal AddExtension();
		int MajorVersion { get; set; }
		int MinorVersion { get; set; }
		int MaintenanceVersion { get; set; }
		int BuildVersion { get; set; }
		string Tag { get; set; }
	}

	/// <summary>
	/// A range is shaped with these calls: SetAllRange covers everything, and SetDotRange takes a
	/// single four-part version. Each limit can be set to a version or left unbounded, and can be
	/// included or excluded. SetRangeAsExclusion and ClearRangeAsExclusion turn the range into an
	/// exclusion and back.
	/// </summary>
	internal interface IVersionRangeInternal
	{
		void SetAllRange();
		void SetDotRange(int major, int minor, int maintenance, int build);
		void SetUpperLimit(int major, int minor, int maintenance, int build);
		void SetLowerLimit(int major, int minor, int maintenance, int build);
		void SetUpperLimitUnbounded();
		void SetLowerLimitUnbounded();
		void IncludeUpperLimit();
		void IncludeLowerLimit();
		void ExcludeUpperLimit();
		void ExcludeLowerLimit();
		void SetRangeAsExclusion();
		void ClearRangeAsExclusion();
	}
}
