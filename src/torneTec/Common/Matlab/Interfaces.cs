/*
 * Declares the three MATLAB services that InstallServiceProvider creates. One reads a single
 * MATLAB installation's product versions and paths and adds or removes the hook. One finds local
 * installations and compares version strings. One keeps the stored links between installation sets
 * and MATLAB roots, including a preferred MATLAB per installation set.
 */
using System.Collections.Generic;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Reads one MATLAB installation and adds or removes the torneTec hook in its matlabrc.m.
    /// </summary>
    internal interface IInstallService
    {
        bool VerifyMatlabInstallation();

        string InvalidMatlabInstallationReason { get; }

        /// <summary>
        /// Simulink, MATLAB, Stateflow and Real-Time Workshop versions each come in Short, Normal
        /// and Long text forms.
        /// </summary>
        string SimulinkVersionShort { get; }

        string SimulinkVersionNormal { get; }

        string SimulinkVersionLong { get; }

        string MatlabVersionShort { get; }

        string MatlabVersionNormal { get; }

        string MatlabVersionLong { get; }

        string MatlabRelease { get; }

        string StateflowVersionShort { get; }

        string StateflowVersionNormal { get; }

        string StateflowVersionLong { get; }

        string MatlabRootFullPath { get; }

        string PlatformSpecificBinPath { get; }

        string MatlabBinPath { get; }

        bool IsNative64Bit { get; }

        void AddDsMatlabHook();

        void RemoveDsMatlabHook();

        bool CanAddDsMatlabHook { get; }

        bool CanRemoveDsMatlabHook { get; }

        string MatlabHookStatus { get; }

        bool IsDsMatlabHookInstalled { get; }

        bool IsLocalInstallation { get; }

        string RealTimeWorkshopVersionShort { get; }

        string RealTimeWorkshopVersionNormal { get; }

        string RealTimeWorkshopVersionLong { get; }

        IList<string> GetMatlabSearchPaths();
    }

    /// <summary>
    /// Finds the local MATLAB installations and compares MATLAB version strings.
    /// </summary>
    internal interface IMatlabQuery
    {
        IList<string> GetLocalMatlabInstallations(MatlabPlatformFilter platforms);

        string ActiveMatlab();

        /// <summary>
        /// The error text in Properties.Resources gives 9.3 and 9.3.0 as examples of valid version
        /// strings.
        /// </summary>
        bool IsSourceVersionGreaterDestinationVersion(string sourceRevision, string destinationRevision);

        bool AreVersionsEqual(string sourceVersion, string destinationVersion);

        bool GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot);

        bool IsValidVersion(string versionToCheck);
    }

    /// <summary>
    /// The stored integrations of torneTec installations with MATLAB installations.
    /// </summary>
    internal interface IMatlabIntegrationInfo
    {
        /// <summary>
        /// Read and write setup each come in a plain and a Try form. The messages in
        /// Properties.Resources treat two cases as errors: a member used before any initialize
        /// call, and writing without requested write access. IsProperlyInitialized reports an error
        /// code and message through out parameters.
        /// </summary>
        void InitializeForReadAccess();

        void InitializeForWriteAccess();

        void TryInitializeForReadAccess();

        void TryInitializeForWriteAccess();

        bool IsProperlyInitialized(out MatlabIntegrationErrorCode errorCode, out string errorMessage);

        void Clear();

        void SaveChanges();

        IList<string> GetMatlabInstallations(MatlabPlatformFilter platforms);

        bool IsIntegrated(string installationSetRoot, string matlabRoot);

        void SetIntegrated(string installationSetRoot, string matlabRoot);

        void ClearIntegrated(string installationSetRoot, string matlabRoot);

        void AddMatlabInstallation(string matlabRoot);

        void RemoveMatlabInstallation(string matlabRoot);

        void RemoveLocalMatlabInstallation(string matlabRoot);

        IList<string> GetAssociatedMatlabInstallations(string installationSetRoot);

        IList<string> GetAssociatedInstallationsSets(string matlabRoot);

        void SetPreferredMatlabInstallation(string installationSetRoot, string matlabRoot);

        string GetPreferredMatlabInstallation(string installationSetRoot);

        bool IsPreferredMatlabInstallation(string installationSetRoot, string matlabRoot);

        IList<string> InstallationSets { get; }

        IList<string> MatlabInstallations { get; }

        bool WriteAccessInitialized { get; }
    }
}
