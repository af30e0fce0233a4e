using System;
using System.IO;
using System.Linq;
using System.Reflection;
using torneTec.InstallationSetArchive.Advanced;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Interfaces.Exceptions;

namespace torneTec.SessionManager.Services
{
    /// <summary>
    /// Loads the archive decryption library from <see cref="Constants.DecryptionApiPath"/> and asks
    /// it for the state of encrypted archives.
    /// </summary>
    internal static class DecryptionApiAccess
    {
        /// <summary>
        /// Creates the library's archive access for the installation set, from the first public type
        /// that implements <see cref="IInstallationSetArchivesAdvanced"/>, constructed with the
        /// installation root. Throws where no library is installed (always on Linux).
        /// </summary>
        internal static IInstallationSetArchivesAdvanced CreateApiInstance(InstallationSet installationSet)
        {
            string path = Constants.DecryptionApiPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new SessionManagerException($"No decryption library found at '{path}'. Encrypted archives cannot be decrypted on this machine.");
            }

            Type apiType = Assembly.LoadFrom(path).GetExportedTypes().First(t => !t.IsAbstract && typeof(IInstallationSetArchivesAdvanced).IsAssignableFrom(t));
            return (IInstallationSetArchivesAdvanced)Activator.CreateInstance(apiType, installationSet.RootDirectory);
        }

        /// <summary>
        /// Looks the archive up by its source path. Without a library the state is unknown. When
        /// updateArchive is set, the state is written into the archive.
        /// </summary>
        internal static EncryptedArchiveState GetArchiveState(EncryptedArchive archive, IInstallationSetArchivesAdvanced api, bool updateArchive)
        {
            EncryptedArchiveState state = EncryptedArchiveState.Unknown;
            IArchiveAdvanced match = api?.AllArchives()?.FirstOrDefault(a => string.Equals(a.SourcePath, archive.SourcePath, StringComparison.OrdinalIgnoreCase));
            if (match != null)
            {
                state = match.ExtractionState.IsExtracted() ? EncryptedArchiveState.Extracted : EncryptedArchiveState.NotExtracted;
            }

            if (updateArchive)
            {
                archive.State = state;
            }

            return state;
        }
    }
}
