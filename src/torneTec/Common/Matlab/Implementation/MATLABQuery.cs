using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using torneTec.Common.Matlab.Utils;
using torneTec.SessionManager;
using torneTec.Common.Matlab.Properties;

namespace torneTec.Common.Matlab.Implementation {
	/// <summary>
	/// This class implements the <see cref="IMatlabQuery"/> interface.
	/// </summary>
	internal class MatlabQuery : IMatlabQuery {
		/// <summary>
		/// The registry path of the uninstall information of installed programs.
		/// </summary>
		private const string UninstallRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// The registry path of the classic master setup information.
		/// </summary>
		private const string BasePath = @"SOFTWARE\torneTec\torneTec Master Setup";

		/// <summary>
		/// Collects the installation paths of the locally installed MATLAB versions.
		/// </summary>
		/// <param name="platforms">The platforms to look for.</param>
		public IList<string> GetLocalMatlabInstallations(MatlabPlatformFilter platforms) {
			SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "GetLocalMatlabInstallations");
			// Stays empty, never null, when no registry view is searched or an exception is logged
			// below; callers get a partial list rather than an error.
			IList<string> installedMatlabVersions = new List<string>();

			try {
				// The 32-bit view is searched first, so on a 64-bit system its paths come first in
				// the result, and duplicates from the 64-bit view are dropped.
				if ((platforms & MatlabPlatformFilter.MatlabX86) == MatlabPlatformFilter.MatlabX86) {
					// Also collect MATLAB installations from 32-bit registry - even on 64-bit systems. Windows might
					// have no other path info than the one from uninstall keys - having no entry in these is no good
					// indication that there's no MATLAB installed!
					CollectMatlabInstallationsFromRegistryKey(UninstallRegistryPath, ref installedMatlabVersions,
						false);
				}

				// The 64-bit view is only searched on a 64-bit operating system, even when the
				// filter asks for it.
				if (DisableWow64Redirect.Is64BitOperatingSystem() &&
					(platforms & MatlabPlatformFilter.MatlabX64) == MatlabPlatformFilter.MatlabX64) {
					// And the 64-bit registry view on 64-bit systems.
					CollectMatlabInstallationsFromRegistryKey(UninstallRegistryPath, ref installedMatlabVersions, true);
				}
			}
			catch (Exception e) {
				// Any failure is logged and swallowed; the paths collected before the failure are
				// still returned.
				SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, "GetLocalMatlabInstallations");
			}

			SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "GetLocalMatlabInstallations");
			return installedMatlabVersions;
		}

		/// <summary>
		/// Gets the currently active MATLAB installation path.
		/// </summary>
		string IMatlabQuery.ActiveMatlab() {
			// Stays empty when any of the three registry lookups finds nothing or no installed
			// path matches.
			string result = string.Empty;

			try {
				// Query the active MATLAB "clsid".
				using RegistryKey activeMatlabKeyCurVer = Registry.ClassesRoot.OpenSubKey(@"Matlab.Application\CurVer");
				if (activeMatlabKeyCurVer != null) {
					// Get the assembly qualified name of the MatlabApplicationClass.
					string assemblyQualifiedNameOfMatlabApplication =
						(string) activeMatlabKeyCurVer.GetValue(string.Empty);

					// Query the clsid related on the currently active MATLAB installation.
					using RegistryKey activeMatlabKeyClsid = Registry.ClassesRoot.OpenSubKey(
						assemblyQualifiedNameOfMatlabApplication + @"\CLSID");
					if (activeMatlabKeyClsid != null) {
						// Get the active MATLAB "clsid" information.
						string clsidOfActiveMatlab = (string) activeMatlabKeyClsid.GetValue(string.Empty);

						// Query the path of the local COM server for the currently active MATLAB installation.
						using RegistryKey activeMatlabKeyLocalServer32 = Registry.ClassesRoot.OpenSubKey(
							@"CLSID\" + clsidOfActiveMatlab + @"\LocalServer32");
						if (activeMatlabKeyLocalServer32 != null) {
							// Get the path of the local COM server for the currently active MATLAB installation.
							string matlabInstallationPath =
								((string) activeMatlabKeyLocalServer32.GetValue(string.Empty)).Replace(@"/MLAutomation", string.Empty);
							// The COM server value is the executable path followed by an
							// automation switch; removing the switch leaves trailing blanks that
							// must go before matching.
							matlabInstallationPath = matlabInstallationPath.TrimEnd(' ');

							// Compare values of matlabInstallationPath and installedMatlabVersions list,
							// store matching value in result. 
							IList<string> installedMatlabVersions =
								GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 |
								                                      MatlabPlatformFilter.MatlabX64);
							// The first installation whose path occurs in the server path,
							// ignoring case, wins; a shorter path that is a prefix of a longer one
							// can match first.
							foreach (string installedMatlab in installedMatlabVersions) {
								if (matlabInstallationPath.ToLower().Contains(installedMatlab.ToLower())) {
									result = installedMatlab;
									break;
								}
							}
						}
					}
				}
			}
			catch (ArgumentNullException argumentNullException) {
				// Registry and argument errors are wrapped, so callers only need to handle
				// InstallServiceException.
				throw new InstallServiceException("ArgumentNullException.", argumentNullException);
			}
			catch (ArgumentException argumentException) {
				throw new InstallServiceException("ArgumentException.", argumentException);
			}
			catch (ObjectDisposedException objectDisposedException) {
				throw new InstallServiceException("ObjectDisposedException.", objectDisposedException);
			}
			catch (SecurityException securityException) {
				throw new InstallServiceException("SecurityException.", securityException);
			}

			return result;
		}

		/// <summary>
		/// A regex matching numeric version strings like 7.2.0.
		/// </summary>
		private static readonly Regex RegEx = new Regex(@"^\d+(\.\d+)*$");

		/// <summary>
		/// Checks whether the given string is a numeric version string.
		/// </summary>
		/// <param name="versionToCheck">The version to check.</param>
		/// <returns><c>True</c> if the version string is valid, otherwise <c>false</c>.</returns>
		private static bool IsValidMatlabVersion(string versionToCheck) {
			// Check for empty version.
			if (string.IsNullOrEmpty(versionToCheck)) {
				// Null and empty are rejected here because the regex alone would throw on null.
				return false;
			}

			// Check for the match.
			return RegEx.IsMatch(versionToCheck);
		}

		/// <summary>
		/// Checks whether the source version is a more recent version than the destination version or not.
		/// </summary>
		/// <param name="sourceRevision">The source revision.</param>
		/// <param name="destinationRevision">The destination revision.</param>
		/// <returns><c>True</c> if the source version is greater than the destination one. Otherwise <c>false</c>.</returns>
		bool IMatlabQuery.IsSourceVersionGreaterDestinationVersion(string sourceRevision, string destinationRevision) {
			// Supposing sourceVersion is less than destinationVersion
			bool result = false;

			// Check for valid MATLAB version string.
			if (!IsValidMatlabVersion(sourceRevision)) {
				// Invalid input is reported as InstallServiceException wrapping an
				// ArgumentException that names the offending parameter.
				ArgumentException argumentException = new ArgumentException(Resources.ErrorInvalidVersionString,
					"sourceRevision");
				throw new InstallServiceException("ArgumentException.", argumentException);
			}

			if (!IsValidMatlabVersion(destinationRevision)) {
				ArgumentException argumentException = new ArgumentException(Resources.ErrorInvalidVersionString,
					"destinationRevision");
				throw new InstallServiceException("ArgumentException.", argumentException);
			}

			// Normalize the version, e.g. 7.2 to 7.2.0, 7.2.0.233 would stay the same.
			EqualizeDigitCount(ref sourceRevision, ref destinationRevision);

			// After equalizing, both arrays have the same length, so indexing destinationParts
			// with i is in range.
			string[] sourceParts = sourceRevision.Split('.');
			string[] destinationParts = destinationRevision.Split('.');
			// Parts are compared numerically from the left, so 7.10 is greater than 7.9, which a
			// string comparison would get wrong.
			for (int i = 0; i < sourceParts.Length; i++) {
				try {
					// The regex allows any number of digits, so a part above Int32.MaxValue
					// overflows and is wrapped below.
					int sourceNumber = Convert.ToInt32(sourceParts[i]);
					int destinationNumber = Convert.ToInt32(destinationParts[i]);

					if (sourceNumber > destinationNumber) {
						// Yes - source version is greater than destination version, stop comparison.
						result = true;
						break;
					}

					if (sourceNumber < destinationNumber) {
						// No - source version is not greater than destination version, stop comparison.
						break;
					}
				}
				catch (FormatException formatException) {
					throw new InstallServiceException("FormatException.", formatException);
				}
				catch (OverflowException overflowException) {
					throw new InstallServiceException("OverflowException.", overflowException);
				}
			}

			// Equal versions, such as 7.2 and 7.2.0, return false because no part is greater.
			return result;
		}

		/// <summary>
		/// Taking two versions which belongs to the MATLAB product. Depending on the output variable "isEqual"
		/// the return value of this method receives <c>true</c> or <c>false</c>. <c>true</c> if if both of the versions
		/// are equal, <c>false</c> if both of the versions are NOT equal, of course.
		/// </summary>
		/// <param name="sourceVersion">The source version.</param>
		/// <param name="destinationVersion">The destination version.</param>
		/// <returns><c>True</c>, if both of the versions are equal, otherwise <c>false</c>.</returns>
		bool IMatlabQuery.AreVersionsEqual(string sourceVersion, string destinationVersion) {
			// Starts true so that versions whose parts never differ are reported equal.
			bool isEqual = true;

			// Check for valid MATLAB version strings.
			if (!IsValidMatlabVersion(sourceVersion)) {
				ArgumentException argumentException = new ArgumentException(Resources.ErrorInvalidVersionString,
					"sourceVersion");
				throw new InstallServiceException("ArgumentException.", argumentException);
			}

			if (!IsValidMatlabVersion(destinationVersion)) {
				ArgumentException argumentException = new ArgumentException(Resources.ErrorInvalidVersionString,
					"destinationVersion");
				throw new InstallServiceException("ArgumentException.", argumentException);
			}

			// Padding makes 7.2 and 7.2.0 compare equal; without it the loop would stop at the
			// shorter length or index past the end.
			EqualizeDigitCount(ref sourceVersion, ref destinationVersion);

			// Check for full equality of both (normalized) version strings.
			string[] sourceParts = sourceVersion.Split('.');
			string[] destinationParts = destinationVersion.Split('.');
			for (int i = 0; i < sourceParts.Length; i++) {
				try {
					// Numeric comparison treats 7.02 and 7.2 as equal.
					int sourceNumber = Convert.ToInt32(sourceParts[i]);
					int destinationNumber = Convert.ToInt32(destinationParts[i]);

					// Stop testing if one revision digit differs.
					if (sourceNumber != destinationNumber) {
						isEqual = false;
						break;
					}
				}
				catch (FormatException formatException) {
					throw new InstallServiceException("FormatException.", formatException);
				}
				catch (OverflowException overflowException) {
					throw new InstallServiceException("OverflowException.", overflowException);
				}
			}

			return isEqual;
		}

		/// <summary>
		/// Adds zero digits to shorter revision to get equal amount of digits. The extended version string is
		/// longer and more accurate than before.
		/// </summary>
		/// <param name="sourceRevision">The source revision.</param>
		/// <param name="destinationRevision">The destination revision.</param>
		private static void EqualizeDigitCount(ref string sourceRevision, ref string destinationRevision) {
			string[] sourceParts = sourceRevision.Split('.');
			string[] destinationParts = destinationRevision.Split('.');
			for (int i = sourceParts.Length; i < destinationParts.Length; i++) {
				sourceRevision += ".0";
			}

			for (int i = destinationParts.Length; i < sourceParts.Length; i++) {
				destinationRevision += ".0";
			}
		}

		bool IMatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot) {
			return GetMatlabInstallationForClassicTornetecInstallation(tornetecRoot, out matlabRoot, false);
		}

		/// <summary>
		/// Searches every product and revision under the classic master setup key for an entry
		/// whose torneTecPath equals the given root.
		/// </summary>
		internal static bool GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot,
			bool forActiveInstallation) {
			matlabRoot = string.Empty;
			// An empty root can never match, so no registry access is needed.
			if (string.IsNullOrEmpty(tornetecRoot)) {
				return false;
			}

			// The root is normalized the same way as the registry paths below, so the comparison
			// at the match is exact.
			tornetecRoot = DirectoryInfoEx.NormalizedFullName(new DirectoryInfo(tornetecRoot));
			// Take the first instance that has the certain tornetecRoot inside.
			List<string> managementProducts = RegistryWow64.GetRegKeyList(
				RegistryWow64.HkeyLocalMachine, BasePath, false);
			string activeProduct = RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, BasePath,
				"ActiveVersion", false);
			foreach (string managementProduct in managementProducts) {
				string productPath = BasePath + @"\" + managementProduct;
				List<string> revisions = RegistryWow64.GetRegKeyList(
					RegistryWow64.HkeyLocalMachine, productPath, false);
				string activeRevision = RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, productPath,
					"ActiveSet", false);
				foreach (string revision in revisions) {
					string revisionPath = productPath + @"\" + revision;
					string currentRevisionTornetecPath =
						RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, revisionPath, "torneTecPath",
							false);
					if (string.IsNullOrEmpty(currentRevisionTornetecPath)) {
						continue;
					}

					// Normalize trailing slashes if any.
					currentRevisionTornetecPath = DirectoryInfoEx.NormalizedFullName(
						new DirectoryInfo(currentRevisionTornetecPath));
					// Ordinal and case-sensitive comparison of the two normalized paths.
					if (currentRevisionTornetecPath != tornetecRoot) {
						continue;
					}

					// Determine matlab installation path.
					bool found = false;
					// matlabRoot keeps this raw registry value even when false is returned.
					matlabRoot = RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, revisionPath,
						"MatlabDir", false);
					if (!string.IsNullOrEmpty(matlabRoot)) {
						if (forActiveInstallation) {
							// Check if the installation is the active one.
							if (activeProduct != null && activeRevision != null &&
							    string.Equals(activeProduct, managementProduct, StringComparison.OrdinalIgnoreCase) &&
							    string.Equals(activeRevision, revision, StringComparison.OrdinalIgnoreCase)) {
								// Product and revision must both equal the active values named by
								// ActiveVersion and ActiveSet, ignoring case.
								found = true;
							}
						}
						else {
							found = true;
						}
					}

					if (found) {
						matlabRoot = DirectoryInfoEx.NormalizedFullName(new DirectoryInfo(matlabRoot));
						return true;
					}

					// The first revision whose path matches decides the result; later revisions
					// with the same path are never examined.
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the full path of an existing directory, or empty when none can be found.
		/// </summary>
		private static string GetMatlabInstallationPathFromRegistryKey(string registryPath, bool wow6464) {
			char[] trimChars = {'\\'};
			string matlabInstallationPath =
				RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, registryPath, "InstallLocation",
					wow6464);

			if (string.IsNullOrEmpty(matlabInstallationPath)) {
				// Some editions store the path within the Uninstaller string.
				matlabInstallationPath =
					RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine, registryPath,
						"UninstallString", wow6464);
				if (!string.IsNullOrEmpty(matlabInstallationPath)) {
					// The drive letter sits one character before the last colon; for "x C:\dir"
					// this gives the index of C.
					int indexStart = matlabInstallationPath.LastIndexOf(':') - 1;
					// Needs the blank before the drive letter so that the substring starts exactly
					// at the path.
					if (indexStart > 0 && matlabInstallationPath[indexStart - 1] == ' ') {
						matlabInstallationPath = matlabInstallationPath.Substring(indexStart);
					}
					else if (indexStart > 0 &&
					         matlabInstallationPath.EndsWith(@"\deisl1.isu", StringComparison.OrdinalIgnoreCase)) {
						// The MATLAB path with double blanks and has got a fix at the end.
						matlabInstallationPath = matlabInstallationPath.Substring(indexStart);
						// Removes the fixed file suffix so that only the directory remains.
						matlabInstallationPath = matlabInstallationPath.Remove(matlabInstallationPath.Length -
						                                                       @"\deisl1.isu".Length);
					}
					else {
						// The flat does not contain the exactly MATLAB installation path construct.
						matlabInstallationPath = string.Empty;
					}
				}
			}

			if (!string.IsNullOrEmpty(matlabInstallationPath)) {
				// Trailing backslashes are removed before the existence check and normalization.
				matlabInstallationPath = matlabInstallationPath.TrimEnd(trimChars);

				try {
					// Normalizes the MATLAB path if it is valid, otherwise assign an empty value to the installation path.
					DirectoryInfo matlabDirectory = new DirectoryInfo(matlabInstallationPath);
					// Directories that no longer exist give an empty result, so stale uninstall
					// entries are skipped.
					matlabInstallationPath = matlabDirectory.Exists ? matlabDirectory.FullName : string.Empty;
				}
				catch (Exception exception) {
					SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabQuery), true,
						"Could not determine the installation directory for registry key '" + registryPath + "'.",
						exception, "GetMatlabInstallationPathFromRegistryKey");
					matlabInstallationPath = string.Empty;
				}
			}
			else {
				matlabInstallationPath = string.Empty;
			}

			return matlabInstallationPath;
		}

		/// <summary>
		/// helper method to collect the matlab information from the current PC's registry.
		/// </summary>
		/// <param name="registryPath">The registry path to search.</param>
		/// <param name="installedMatlabVersions">The list the found installation paths are added to.</param>
		/// <param name="wow6464">Whether the 64-bit registry view is used.</param>
		private static void CollectMatlabInstallationsFromRegistryKey(string registryPath,
			ref IList<string> installedMatlabVersions, bool wow6464) {
			SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabQuery), "Start.",
				"CollectMatlabInstallationsFromRegistryKey");
			SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabQuery),
				$"Parameters: registryPath={registryPath}, wow6464={wow6464}.",
				"CollectMatlabInstallationsFromRegistryKey");

			List<string> installedPrograms;
			// Each subkey name of the uninstall key is one installed program.
			installedPrograms = RegistryWow64.GetRegKeyList(RegistryWow64.HkeyLocalMachine, registryPath, wow6464);
			foreach (string installedProgramKey in installedPrograms) {
				try {
					// No compiler runtimes!
					if (installedProgramKey.Contains(@"compiler runtime", StringComparison.OrdinalIgnoreCase)) {
						continue;
					}

					string fullInstalledProgramKey = registryPath + @"\" + installedProgramKey;
					// 1. Simple method, MATLAB R2008b as naming standard,
					bool is2008Like = !string.IsNullOrEmpty(fullInstalledProgramKey) &&
					                  StringExtensions.Contains(fullInstalledProgramKey, @"matlab",
						                  StringComparison.OrdinalIgnoreCase);

					// 2. MATLAB R2010b has got a Path value that contains the string.
					string matlabPath = RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine,
						fullInstalledProgramKey, "InstallLocation", wow6464);
					bool is2010Like = !string.IsNullOrEmpty(matlabPath) &&
					                  StringExtensions.Contains(matlabPath, @"matlab",
						                  StringComparison.OrdinalIgnoreCase);
					string matlabString = RegistryWow64.GetRegKeyProperty(RegistryWow64.HkeyLocalMachine,
						fullInstalledProgramKey, "DisplayName", wow6464);

					// 3. Use a generic one (DisplayName == Matlabxxb(R20xx).
					bool is2014Like = !string.IsNullOrEmpty(matlabString) &&
					                  StringExtensions.Contains(matlabString, @"matlab",
						                  StringComparison.OrdinalIgnoreCase);
					// One of the three name checks is enough; the path itself still has to exist.
					if (is2008Like || is2010Like || is2014Like) {
						string matlabInstallationPath =
							GetMatlabInstallationPathFromRegistryKey(fullInstalledProgramKey, wow6464);
						if ((!string.IsNullOrEmpty(matlabInstallationPath)) &&
						    (!installedMatlabVersions.Contains(matlabInstallationPath))) {
							installedMatlabVersions.Add(matlabInstallationPath);
						}
					}
				}
				catch (Exception exception) {
					// A failure on one program is logged and the remaining programs are still
					// searched.
					SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabQuery), true, exception,
						"CollectMatlabInstallationsFromRegistryKey");
				}
			}

			SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabQuery), "End.",
				"CollectMatlabInstallationsFromRegistryKey");
		}

		/// <summary>
		/// Test if the entry has got a valid version string, i.e. a numeric version like 7.5.0.
		/// </summary>
		/// <param name="versionToCheck">The version to check.</param>
		/// <returns><c>True</c> if the version string is valid, otherwise <c>false</c>.</returns>
		bool IMatlabQuery.IsValidVersion(string versionToCheck) {
			return IsValidMatlabVersion(versionToCheck);
		}
	}
}
