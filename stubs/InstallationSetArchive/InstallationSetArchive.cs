// Stand-in for the types of the archive decryption library (torneTec.InstallationSetArchive.dll).
// The library itself is loaded at run time from Constants.DecryptionApiPath (Windows only) and
// cannot be had here; these are only the types and members the Session Manager calls, so the code
// compiles. No decryption is rebuilt.
using System;
using System.Collections.Generic;

namespace torneTec.InstallationSetArchive.Advanced
{
    /// <summary>
    /// The archives of one installation set and their extraction.
    /// </summary>
    public interface IInstallationSetArchivesAdvanced
    {
        bool IsExtractionAllowed { get; }
        IEnumerable<IArchiveAdvanced> AllArchives();
        IExtractionResultCollection PerformExtractions(bool force);
        event EventHandler<ExtractionProgressEventArgs> ExtractionProgressChanged;
    }

    public interface IArchiveAdvanced
    {
        string ProductUniqueName { get; }
        string SourcePath { get; }
        IExtractionState ExtractionState { get; }
        bool RemoveExtracted(bool force);
    }

    public interface IExtractionState
    {
        bool IsExtracted();
        IEnumerable<string> ExtractedFiles { get; }
    }

    public interface IExtractionResultCollection
    {
        ExtractionResultState GlobalResult { get; }
        string GlobalDisplayMessage { get; }
        IEnumerable<string> GlobalExtractedFiles { get; }
    }

    [Flags]
    public enum ExtractionResultState
    {
        NONE = 0,
        DECRYPTION_SUCCEEDED = 1,
        LICENSE_INVALID = 2
    }

    public class ExtractionProgressEventArgs : EventArgs
    {
        public int ExtractionArchivesSubsetStep { get; set; }
        public int ExtractionArchivesSubsetTotal { get; set; }
    }
}
