/*
 * Models the app extensions inside an installation set and the applications each one provides,
 * with each application carrying its supported version ranges. The classes are filled through
 * internal setters and Add/Remove methods, then exposed read-only through the V2 and V3 interface
 * generations. Each Add method creates the child, stores it in a private list and returns it, so
 * the caller fills in its fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Matlab;
using torneTec.Common.Matlab.Implementation;
using torneTec.SessionManager.Interfaces;

namespace torneTec.SessionManager {
		
	internal class AppExtension : IAppExtension, SessionManagerInterfaces.IAppExtension {
		#region Internal - SessionManager

		internal AppExtension(InstallationSet installationSet) {
			this.Owner = installationSet;
		}

		private readonly List<Application> applications = new List<Application>();
		internal string UniqueName { get; set; }
		internal string DisplayName { get; set; }
		internal string Description { get; set; }
		/// <summary>
		/// Not stored: it reads the owning set's root directory on every access, so it follows any
		/// change to that set.
		/// </summary>
		internal string RootPath => this.Owner.RootDirectory;
		internal Version Version { get; set; }
		private InstallationSet Owner { get; set; }
		internal string RelConfigPath { get; set; }
		/// <summary>
		/// This is the live list typed as read-only, not a snapshot, so it reflects later Add and
		/// Remove calls.
		/// </summary>
		internal IReadOnlyList<Application> Applications => this.applications;
		internal bool Hidden { get; set; }

		internal void SetVersion(int major, int minor, int maintenance, int build) {
			this.Version = new Version(major, minor, maintenance, build);
		}

		internal Application AddApplication() {
			var application = new Application();
			applications.Add(application);
			return application;
		}

		internal void RemoveApplication(Application application) {
			// Null or unknown applications are ignored; Application does not override Equals, so
			// only that exact instance is removed.
			if (application != null && applications.Contains(application)) {
				applications.Remove(application);
			}
		}

		#endregion
		#region V2 Interfaces

		string Interfaces.IAppExtension.Description => this.Description;
		string Interfaces.IAppExtension.DisplayName => this.DisplayName;
		Interfaces.IInstallationSet Interfaces.IAppExtension.InstallationSet => this.Owner;
		string Interfaces.IAppExtension.RelConfigPath => this.RelConfigPath;
		string Interfaces.IAppExtension.RootPath => this.RootPath;
		string Interfaces.IAppExtension.UniqueName => this.UniqueName;
		/// <summary>
		/// Returns a separate clone, and returns null when no version has been set.
		/// </summary>
		Version Interfaces.IAppExtension.Version => this.Version?.Clone() as Version;
		/// <summary>
		/// Exposes the same live list; covariance of IEnumerable lets the Application list serve as
		/// a list of the interface type.
		/// </summary>
		IEnumerable<Interfaces.IApplication> Interfaces.IAppExtension.Applications => this.applications;

		#endregion
		#region V3 Interfaces

		string SessionManagerInterfaces.IAppExtension.Description => this.Description;
		string SessionManagerInterfaces.IAppExtension.DisplayName => this.DisplayName;
		SessionManagerInterfaces.IInstallationSet SessionManagerInterfaces.IAppExtension.InstallationSet => this.Owner;
		string SessionManagerInterfaces.IAppExtension.RelConfigPath => this.RelConfigPath;
		string SessionManagerInterfaces.IAppExtension.RootPath => this.RootPath;
		string SessionManagerInterfaces.IAppExtension.UniqueName => this.UniqueName;
		Version SessionManagerInterfaces.IAppExtension.Version => this.Version?.Clone() as Version;
		IEnumerable<SessionManagerInterfaces.IApplication> SessionManagerInterfaces.IAppExtension.Applications => this.applications;

		#endregion
	}

	internal class Application : Interfaces.IApplication, SessionManagerInterfaces.IApplication {
		private readonly List<VersionRange> versions = new List<VersionRange>();

		internal Application() { }

		internal string UniqueName { get; set; }
		internal string DisplayName { get; set; }
		internal string Description { get; set; }
		internal VersionRange AddVersionRange() {
			VersionRange versionRange = new VersionRange();
			versions.Add(versionRange);
			return versionRange;
		}
		internal void RemoveVersionRange(VersionRange versionRange) {
			// Follows the same rule as RemoveApplication: null or unlisted ranges are ignored, and
			// matching is by reference.
			if (versionRange != null && versions.Contains(versionRange)) {
				versions.Remove(versionRange);
			}
		}

		string Interfaces.IApplication.Description => this.Description;
		string Interfaces.IApplication.DisplayName => this.DisplayName;
		string Interfaces.IApplication.UniqueName => this.UniqueName;
		IEnumerable<Interfaces.IVersionRange> Interfaces.IApplication.Versions => this.versions;
		string SessionManagerInterfaces.IApplication.Description => this.Description;
		string SessionManagerInterfaces.IApplication.DisplayName => this.DisplayName;
		string SessionManagerInterfaces.IApplication.UniqueName => this.UniqueName;
		IEnumerable<SessionManagerInterfaces.IVersionRange> SessionManagerInterfaces.IApplication.Versions => this.versions;
	}
}
