using System;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Why the stored MATLAB integrations cannot be used.
    /// </summary>
    internal enum MatlabIntegrationErrorCode
    {
        None,
        NotInitialized,
        NotInitializedForWriteAccess,
        NoAccessRights,
        FileCorrupted,
        UnexpectedFailure
    }

    /// <summary>
    /// The MATLAB platforms to take into account.
    /// </summary>
    [Flags]
    internal enum MatlabPlatformFilter
    {
        MatlabX86 = 1,
        MatlabX64 = 2
    }

    /// <summary>
    /// How an installation supports a MATLAB version.
    /// </summary>
    internal enum MatlabVersionSupport
    {
        NotSupported,
        PartiallySupported,
        Supported
    }

    /// <summary>
    /// One stored integration: an installation set root with a MATLAB root.
    /// </summary>
    internal class MatlabTornetecInstallationPair
    {
        internal MatlabTornetecInstallationPair(string installationSetRoot, string matlabInstallationRoot, bool isPreferredMatlabInstallation)
        {
            this.InstallationSetRoot = installationSetRoot;
            this.MatlabInstallationRoot = matlabInstallationRoot;
            this.IsPreferredMatlabInstallation = isPreferredMatlabInstallation;
        }

        internal string InstallationSetRoot { get; }

        internal string MatlabInstallationRoot { get; }

        internal bool IsPreferredMatlabInstallation { get; set; }
    }

    /// <summary>
    /// Raised by the MATLAB services.
    /// </summary>
    internal class InstallServiceException : Exception
    {
        internal InstallServiceException(string message) : base(message)
        {
        }

        internal InstallServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
