/*
 * Keeps track of how installations are linked to MATLAB installations: which MATLAB roots are
 * known, which have the hook, which installations are integrated with each MATLAB, which MATLAB is
 * preferred per installation, and which .NET runtime settings MATLAB receives. A single, lazily
 * built instance wraps an IMatlabIntegrationInfo store and an InstallServiceProvider. The mutating
 * methods check write access from PreconditionRequest, change the store, call SaveChanges and
 * raise PropertyChanged with a MatlabIntegrationChangedEventArgs naming the kind of change.
 * Compatibility checks combine installation set metadata, the MATLAB install service's version and
 * bitness, and IMatlabQuery version comparisons. Adding or clearing an integration then rewrites
 * the MATLAB runtime config or rc file and keeps a preferred MATLAB chosen, so these methods call
 * one another in fixed orders; most members log exceptions and return false, null or an empty
 * value instead of throwing.
 */
using torneTec.Common.Matlab;
using torneTec.Common.Matlab.Implementation;
using torneTec.SessionManager.EventArgs;
using torneTec.SessionManager.Interfaces.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace torneTec.SessionManager.Services
{
    /// <summary>
    /// Singleton reached only through Instance. It implements INotifyPropertyChanged, but the names
    /// it raises are change kinds such as IntegrationAdded or PreferredRemoved, not properties of
    /// this class.
    /// </summary>
    internal class MatlabIntegrationManager : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Factory for the MATLAB helpers: the integration store, one IInstallService per MATLAB
        /// root and IMatlabQuery instances. It stays null if its constructor throws, and then the
        /// store below is never created.
        /// </summary>
        private readonly InstallServiceProvider installServiceProvider;
        /// <summary>
        /// The persisted store behind the integration, preferred and association queries. Changes
        /// made to it are followed by SaveChanges in every mutating method here.
        /// </summary>
        private readonly IMatlabIntegrationInfo matlabIntInfo;
        /// <summary>
        /// Backing field of the lazily built singleton; RecreateInstance resets it to null so the
        /// getter builds a fresh one.
        /// </summary>
        private static MatlabIntegrationManager instance;
        /// <summary>
        /// Kept as a field because removing a handler from PreconditionRequest.GainedWriteAccess
        /// needs the same delegate instance; a newly written lambda would not match, and the old
        /// instance would stay subscribed.
        /// </summary>
        private EventHandler gainedWriteAccessHandler;

        #endregion

        #region Construction

        /// <summary>
        /// Private, so the single instance comes only from the Instance getter. A failure in either
        /// step is logged and leaves the object partly built rather than throwing to the caller.
        /// </summary>
        private MatlabIntegrationManager()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", ".ctor");

            // The provider is created in its own try block so that its failure gets a separate log
            // entry; the second block then fails on the null provider and skips both the store
            // setup and the subscription.
            try
            {
                installServiceProvider = new InstallServiceProvider();
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred in constructor of class MatlabIntegrationManager: Could not create InstallServiceProvider. MatlabIntegrationManager will not work properly.", ex);
            }

            try
            {
                // The store is created and initialized at once, so the IsWorkingProperly check
                // just below judges the result of that initialization.
                matlabIntInfo = installServiceProvider.CreateMatlabIntegrationInfo();
                InitializeMatlabIntegrationInfo();

                // IsWorkingProperly already logs the result and message of the failed check; this
                // entry only records that the constructor saw the failure.
                if (!IsWorkingProperly)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in constructor of class MatlabIntegrationManager: The created MatlabIntegrationInfo is not working properly.");
                }

                // Runs when write access is gained after construction. If the store was already
                // set up for writing, nothing is done; otherwise it is initialized again, and
                // since access is now present, InitializeMatlabIntegrationInfo takes its write
                // branch.
                gainedWriteAccessHandler = (_, _) =>
                {
                    // WriteAccessInitialized exists on the concrete MatlabIntegrationInfo only, so
                    // the interface reference is cast to read it.
                    var matlabInfo = (torneTec.Common.Matlab.Implementation.MatlabIntegrationInfo)matlabIntInfo;
                    if (matlabInfo.WriteAccessInitialized)
                    {
                        return;
                    }
                    InitializeMatlabIntegrationInfo();
                };
                // Subscribed only after the store was created and initialized, so the handler
                // never runs against a missing store from this constructor.
                PreconditionRequest.GainedWriteAccess += gainedWriteAccessHandler;
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in constructor of class MatlabIntegrationManager: Could not create InstallServiceProvider. MatlabIntegrationManager will not work properly.", ex);
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", ".ctor");
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Drops the cached instance and its event subscription, and builds a new one at once
        /// through the getter. The constructor runs again, including its log and event subscription.
        /// </summary>
        internal static void RecreateInstance()
        {
            SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationManager), "Start.", "RecreateInstance");

            // Removing the old handler before dropping the reference keeps the discarded instance
            // from re-initializing its store on later GainedWriteAccess events. With no instance
            // yet, the null-conditional passes null.
            PreconditionRequest.GainedWriteAccess -= instance?.gainedWriteAccessHandler;
            instance = null;
            // Reading Instance here makes the replacement, together with the
            // PreconditionRequest.LogCurrentState call in the getter, happen inside this method
            // rather than at the next use.
            _ = Instance;

            SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationManager), "End.", "RecreateInstance");
        }

        /// <summary>
        /// Chooses the setup mode from the current access: write-mode initialization when
        /// PreconditionRequest reports MATLAB-integration write access, read-mode otherwise. Called
        /// from the constructor and from the GainedWriteAccess handler, so an instance created
        /// without access is upgraded once access arrives.
        /// </summary>
        private void InitializeMatlabIntegrationInfo()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "InitializeMatlabIntegrationInfo");

            if (PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
            {
                // Interface
                matlabIntInfo.TryInitializeForWriteAccess();
            }
            else
            {
                // Interface
                matlabIntInfo.TryInitializeForReadAccess();
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "InitializeMatlabIntegrationInfo");
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Lets callers test for an instance without the side effect of the Instance getter, which
        /// would build one.
        /// </summary>
        internal static bool InstanceExists => instance != null;

        /// <summary>
        /// Builds the instance on first access and logs the PreconditionRequest state right after,
        /// so each construction, including the one from RecreateInstance, is followed by that log
        /// entry.
        /// </summary>
        internal static MatlabIntegrationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MatlabIntegrationManager();
                    PreconditionRequest.Instance.LogCurrentState();
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the <see cref="MatlabIntegrationInfo"/> instance . Use only if you have to. The <see cref="MatlabIntegrationManager"/> class only provides a subset of the MatlabIntegrationInfo class' functionality. This property should be used carefully.
        /// </summary>
        internal IMatlabIntegrationInfo MatlabIntegrationInfo => matlabIntInfo;
        #endregion

        /// <summary>
        /// Gate used by the mutating methods. Unlike a plain PreconditionRequest query, a false
        /// result writes an error log entry every time it is read, so read-only checks such as
        /// CanAddDsMatlabHook ask PreconditionRequest directly instead.
        /// </summary>
        private bool HasMatlabIntegrationWriteAccessRight
        {
            get
            {
                if (PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
                {
                    return true;
                }
                SessionManagerLogging.WriteErrorLogEntry(GetType(), "It is currently not allowed to modify any Matlab integrations.", "HasMatlabIntegrationWriteAccessRight");
                return false;
            }
        }

        /// <summary>
        /// Asks the store whether it was initialized properly. A false answer logs the returned
        /// result and message; an exception, for example from a store that was never created, is
        /// logged and also yields false.
        /// </summary>
        internal bool IsWorkingProperly
        {
            get
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "IsWorkingProperly");

                bool isWorkingProperly = false;
                try
                {
                    // Interface
                    isWorkingProperly = matlabIntInfo.IsProperlyInitialized(out var result, out var message);
                    if (!isWorkingProperly)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), $"MatlabIntegrationManager is not working properly. MatlabIntegrationInfo.IsProperlyInitialized returned this values: 'result' = '{result}', 'message' = '{message}'.", "IsWorkingProperly");
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "MatlabIntegrationManager is not working properly.", ex, "IsWorkingProperly");
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "IsWorkingProperly");
                return isWorkingProperly;
            }
        }

        /// <summary>
        /// Shortcut to the shared InstallationSetServer singleton, used to look up installation
        /// sets by root path and to enumerate all of them.
        /// </summary>
        private InstallationSetServer SessionManager => InstallationSetServer.Instance;

        /// <summary>
        /// Raised with a MatlabIntegrationChangedEventArgs carrying the change kind plus the
        /// installation root and MATLAB root involved.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The installation root is string.Empty for changes that concern a MATLAB installation
        /// alone (installation added or removed, runtime config updated), and is set for
        /// integration and preferred changes.
        /// </summary>
        private void OnPropertyChanged(string propertyName, string installationRootPath, string matlabRootPath)
        {
            PropertyChanged?.Invoke(this, new MatlabIntegrationChangedEventArgs(propertyName, installationRootPath, matlabRootPath));
        }

        #region Functions

        /// <summary>
        /// Returns the preferred MATLAB root for an installation root. An exception gives
        /// string.Empty, which callers treat the same as having no preferred MATLAB, so a failing
        /// store leads them to look for a new one.
        /// </summary>
        private string GetPreferredMatlabInstallation(string instSetRoot)
        {
            try
            {
                // Interface
                return matlabIntInfo.GetPreferredMatlabInstallation(instSetRoot);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.GetPreferredMatlabInstallation: MatlabIntegrationManager is not working properly. Method will return an empty string.", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes the just-integrated MATLAB the preferred one only when the installation supports a
        /// preferred MATLAB and has none yet. AddIntegratedAndSave calls this when
        /// shouldBePreferred is false, so the first MATLAB integrated with such an installation
        /// becomes its preferred one.
        /// </summary>
        private void UpdatePreferredMatlabInstallationIfRequired(string installationSetRoot, string matlabRoot)
        {
            try
            {
                // The write-access check comes after these reads, so installations that need no
                // change produce no access error entry.
                if (SupportsPreferredMatlab(installationSetRoot) && string.IsNullOrEmpty(GetPreferredMatlabInstallation(installationSetRoot)))
                {
                    if (!HasMatlabIntegrationWriteAccessRight)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations and connections. Method does nothing.", "UpdatePreferredMatlabInstallationIfRequired");
                        return;
                    }

                    if (!IsDsMatlabHookInstalled(matlabRoot))
                    {
                        AddDsMatlabHook(matlabRoot);
                    }
                    SetPreferredMatlabInstallationAndSave(installationSetRoot, matlabRoot);
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "Method does nothing.", ex, "UpdatePreferredMatlabInstallationIfRequired");
            }
        }

        /// <summary>
        /// Looks up the installation set by root and delegates. An unknown root gives a null set;
        /// the overload below then fails on it, logs the exception and returns false.
        /// </summary>
        private bool SupportsPreferredMatlab(string instSetRoot)
        {
            try
            {
                return SupportsPreferredMatlab(SessionManager.GetInstallationSet(instSetRoot));
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.SupportsPreferredMatlab: MatlabIntegrationManager is not working properly. Method will return false.", ex);
            }
            return false;
        }

        private bool SupportsPreferredMatlab(Interfaces.IInstallationSet installation)
        {
            try
            {
                return installation.SupportsPreferredMatlab();
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.SupportsPreferredMatlab: MatlabIntegrationManager is not working properly. Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether a specific Matlab installation fits the requirements of a specific installation or not.
        /// The method checks e.g. whether the installation supports the Matlab version or not, whether the installation depends on any Matlab version at all or not, or whether the Matlab installation uses the same platform as the installation.
        /// </summary>
        /// <param name="installationSet">The installation that is to be checked.</param>
        /// <param name="installService">The Matlab installation to be checked for compatibility.</param>
        private bool MatlabCanBeIntegrated(Interfaces.IInstallationSet installationSet, IInstallService installService)
        {
            // Checks run in a fixed order and the first failing one decides. A set that does not
            // depend on MATLAB returns false without any log entry, and version support is judged
            // before any IMatlabQuery is built here.
            try
            {
                if (installationSet == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: The specified IInstallationSet parameter is null. Method will return false.");
                    return false;
                }

                if (!installationSet.DependsOnMatlab())
                {
                    return false;
                }

                // A null installService is what CreateInstallService returns when creation or
                // verification failed, so both cases end here with false.
                if ( installService == null || !installService.VerifyMatlabInstallation())
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: The specified installService parameter is null. Method will return false.");
                    return false;
                }

                // NotSupported covers a bitness the set cannot use and a version the query reports
                // as below the set's least supported one; PartiallySupported still passes this
                // check.
                MatlabVersionSupport matlabVersionSupport = GetMatlabVersionSupport(installationSet, installService);
                if (matlabVersionSupport is MatlabVersionSupport.NotSupported)
                {
                    return false;
                }

                // Sets for which this is true are never integrated through this path; IsIntegrated
                // judges them by a separate classic lookup instead.
                if (installationSet.IsRCPAndHILLess72())
                {
                    return false;
                }

                IMatlabQuery query = CreateMatlabQuery();
                if (query == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: Could not create IMatlabQuery instance. Method will return false.");
                    return false;
                }

                // Rejects a set that needs .NET Core in MATLAB when the query reports
                // LowestMatlabVersionWithDotNetEnv as greater than this MATLAB's short version.
                if (query.IsSourceVersionGreaterDestinationVersion(Constants.LowestMatlabVersionWithDotNetEnv, installService.MatlabVersionShort) && installationSet.RequiresNetCoreInMatlab())
                {
                    return false;
                }

                // The lower bound is taken from the set for the MATLAB's bitness. An empty value
                // means no lower bound and skips both checks below that use it.
                string leastSupportedMatlabVersion = installService.IsNative64Bit ? installationSet.LeastSupportedMatlabVersion64Bit : installationSet.LeastSupportedMatlabVersion32Bit;
                if (!string.IsNullOrEmpty(leastSupportedMatlabVersion) && !query.IsValidVersion(leastSupportedMatlabVersion))
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: The version string '" + leastSupportedMatlabVersion + "' for the least supported Matlab version is not valid for the installation set with the following root path: " + installationSet.RootDirectory + ". Method will return false.");
                    return false;
                }

                // Validated only after the set's bound, so an invalid bound string is reported
                // before an invalid MATLAB version.
                string matlabVersionShort = installService.MatlabVersionShort;
                if (!query.IsValidVersion(matlabVersionShort))
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: The version string '" + matlabVersionShort + "' for the following Matlab root path is not valid: " + installService.MatlabRootFullPath + ". Method will return false.");
                    return false;
                }

                // For example, if the query reports the 64-bit least supported version as greater
                // than this 64-bit MATLAB's short version, the result is false; otherwise every
                // check has passed and the MATLAB fits the set.
                if (!string.IsNullOrEmpty(leastSupportedMatlabVersion) && query.IsSourceVersionGreaterDestinationVersion(leastSupportedMatlabVersion, matlabVersionShort))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether a specific Matlab installation can currently be integrated with a specific installation or not.
        /// The method checks whether the installation supports the Matlab version or not, whether the installation depends on any Matlab version at all or not, whether the Matlab installation uses the same platform as the installation or not, or whether the installation is active or is not.
        /// </summary>
        /// <param name="installationSet">The installation that is to be checked.</param>
        /// <param name="installService">The Matlab installation to be checked for compatibility.</param>
        /// <param name="logDetails">Indicates whether details should be logged independent of what the result is.</param>
        private bool MatlabCanCurrentlyBeIntegrated(Interfaces.IInstallationSet installationSet, IInstallService installService, bool logDetails = false)
        {
            // Adds current-state checks to MatlabCanBeIntegrated: write access first, then static
            // compatibility, then whether the set is active or its kind allows editing while
            // inactive, then the host PC check. With logDetails false, the static-compatibility
            // failure is still logged, the other refusals are not.
            try
            {
                if (installationSet == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsMatlabInstallationCurrentlyConnectable: The specified IInstallationSet parameter is null. Method will return false.");
                    return false;
                }

                if (installService == null || !installService.VerifyMatlabInstallation())
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsMatlabInstallationCurrentlyConnectable: The specified IInstallService parameter is null. Method will return false.");
                    return false;
                }

                if (logDetails)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Specified parameters: installationSet='" + installationSet.RootDirectory + "', installService='" + installService.MatlabRootFullPath + "'.", "MatlabCanCurrentlyBeIntegrated");
                }
                // Without write access nothing can currently be integrated, whatever the
                // compatibility.
                if (!PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
                {
                    if (logDetails)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "Property 'HasCurrentMatlabIntegrationWriteAccess' is false. Method will return false.", "MatlabCanCurrentlyBeIntegrated");
                    }
                    return false;
                }

                if (!MatlabCanBeIntegrated(installationSet, installService))
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Method MatlabCanBeIntegrated returned false i.e. the specified tornetec installation does not support the specified Matlab version. Method will return false.",
                        "MatlabCanCurrentlyBeIntegrated");
                    return false;
                }
                
                // An inactive set passes only when InstallationSetKindInfo allows editing MATLAB
                // integrations for inactive sets of its Type.
                if (!installationSet.IsActive && !InstallationSetKindInfo.SupportsEditingMatlabIntegrationsForInactiveInstallations(installationSet.Type))
                {
                    if (logDetails)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "Installation '" + installationSet.RootDirectory + "' is not active. This installation allows editing Matlab integrations only when active. Method will return false.", "MatlabCanCurrentlyBeIntegrated");
                    }
                    return false;
                }

                // The defined Matlab installations must contain exactly one Matlab installation and the specified parameter installService must not correspond to it.
                // Because in this case, the specified SimulationHardware is 7.0 conform and the connected Matlab is 6.4 conform
                bool canBeIntegrated = true;
                // Example: the active host PC set has exactly one associated MATLAB at path P.
                // Integrating a SimulationHardware, ConfigurationDesk or DsPlatformStudio set with
                // P returns false, with any other MATLAB true. With zero or two associated
                // MATLABs, or for other kinds of sets, no restriction applies.
                Interfaces.IInstallationSet activeInstallationSet = SessionManager.GetActiveInstallationSet(InstallationSetKind.HostPc);
                // A host PC installation is optional. The sanity check is not executed if no host PC is installed.
                if (activeInstallationSet != null)
                {
                    // A null list from GetAssociatedMatlabInstallations makes Count throw, and the
                    // catch below then returns false.
                    IList<string> associatedMatlabInstallations = GetAssociatedMatlabInstallations(activeInstallationSet.RootDirectory);
                    if (associatedMatlabInstallations.Count == 1)
                    {
                        string activeHostPcMatlabInstallation = associatedMatlabInstallations[0];
                        switch (installationSet.Type)
                        {
                            case InstallationSetKind.SimulationHardware:
                            case InstallationSetKind.ConfigurationDesk:
                            case InstallationSetKind.DsPlatformStudio:
                                // Paths are compared case-insensitively with the invariant
                                // culture, so two spellings that differ only in letter case count
                                // as the same MATLAB.
                                canBeIntegrated = !activeHostPcMatlabInstallation.Equals(installService.MatlabRootFullPath, StringComparison.InvariantCultureIgnoreCase);
                                break;
                            default:
                                break;
                        }
                    }
                }
                
                return canBeIntegrated;
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsMatlabInstallationCurrentlyConnectable: Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Removes every integration that points at one MATLAB root. Each clear passes false so no
        /// new preferred MATLAB is searched per installation; one ReInitializePreferredMatlab pass
        /// afterwards fills the gaps for all installations at once. RemoveDsMatlabHook calls this
        /// before removing the hook.
        /// </summary>
        private void ClearAllIntegratedForMatlabAndSave(string associatedMatlabRoot)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "ClearAllIntegratedForMatlabAndSave");

                IList<string> associatedInstallationsSet = GetAssociatedInstallationsSets(associatedMatlabRoot);
                foreach (string installationSet in associatedInstallationsSet)
                {
                    ClearIntegratedAndSave(installationSet, associatedMatlabRoot, false);
                }
                ReInitializePreferredMatlab();

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "ClearAllIntegratedForMatlabAndSave");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.ClearAllIntegrationsAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Adjusts MATLAB's .NET runtime settings to the installations now integrated with it.
        /// Between LowestMatlabVersionWithDotNetEnv and LowestMatlabVersionWithExtendedDotNetEnv
        /// the runtime config file is swapped; at or past the extended level only the rc file is
        /// written. Called after every integration add or clear, once the store already reflects
        /// the change.
        /// </summary>
        private void UpdateRuntimeConfig(string matlabRoot)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "UpdateRuntimeConfig");

                SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Specified Matlab path: '{matlabRoot}'.", "UpdateRuntimeConfig");

                // A null service means the root does not verify as a MATLAB installation; the
                // method then returns without raising RequiredDotNetVersion.
                IInstallService installService = CreateInstallService(matlabRoot);
                if (installService == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "UpdateRuntimeConfig");
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "UpdateRuntimeConfig");
                    return;
                }

                IMatlabQuery matlabQuery = new InstallServiceProvider().CreateMatlabQuery();
                // True when the query does not report the extended constant as greater than this
                // MATLAB's version, so the MATLAB is at or past that level.
                bool supportsDotNetEnvInRuntimeConfig = !matlabQuery.IsSourceVersionGreaterDestinationVersion(Constants.LowestMatlabVersionWithExtendedDotNetEnv, installService.MatlabVersionShort);
                // The file branch needs both conditions: not below
                // LowestMatlabVersionWithDotNetEnv and not yet at the extended level. Versions on
                // either side go to the else branch further down.
                if (!matlabQuery.IsSourceVersionGreaterDestinationVersion(Constants.LowestMatlabVersionWithDotNetEnv, installService.MatlabVersionShort) && !supportsDotNetEnvInRuntimeConfig)
                {
                    string fileName = Constants.MatlabRuntimeConfigFileName;
                    // Searches bin/win64 and every folder below it and takes the first match. A
                    // missing bin/win64 folder makes Directory.GetFiles throw, which ends in the
                    // outer catch without raising the change event.
                    string file = Directory.GetFiles(Path.Combine(matlabRoot, "bin", "win64"), fileName, SearchOption.AllDirectories).FirstOrDefault();
                    if (!string.IsNullOrEmpty(file))
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Found file '{file}'.", "UpdateRuntimeConfig");

                        FileInfo fileInfo = new FileInfo(file);
                        // The backup sits beside the file, with .bak appended to its full name.
                        FileInfo fileInfoBackup = new FileInfo(fileInfo.FullName + ".bak");

                        // Read after the store change made by the caller, so the installation just
                        // added or removed is already counted or already gone.
                        List<InstallationSet> integrations = GetIntegratedInstallations(matlabRoot);
                        bool shouldCleanUp = false;
                        // With no integrations left, the MATLAB file is put back from its backup
                        // below, if a backup exists.
                        if (integrations.Count == 0)
                        {
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"No torneTec installation is integrated with Matlab '{matlabRoot}'.", "UpdateRuntimeConfig");
                            shouldCleanUp = true;
                        }
                        else
                        {
                            // Checks whether currently connected installation sets require subsequent .NET Core version
                            integrations.GetHighestRequiredMatlabDotNetCoreVersion(out Version netCoreVersionRequired, out bool isNetFrameworkRequired);
                            if (netCoreVersionRequired != null)
                            {
                                SessionManagerLogging.WriteInfoLogEntry(GetType(), "The highest required .NET version of an installation which is integrated with this Matlab is '" + netCoreVersionRequired.ToStringMajorMinor() + "'.", "UpdateRuntimeConfig");

                                // If no provided config file matches the required version, the
                                // current file is left as it is and no cleanup runs either.
                                FileInfo bestMatchingConfigFile = netCoreVersionRequired.GetBestMatchingMatlabRuntimeConfig();
                                if (bestMatchingConfigFile == null)
                                {
                                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "No matching runtime config file found for .NET version '" + netCoreVersionRequired.ToStringMajorMinor() + "' Method will do nothing.", "UpdateRuntimeConfig");
                                }
                                else
                                {
                                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"The best matching runtime config file is '{bestMatchingConfigFile.FullName}'.", "UpdateRuntimeConfig");

                                    // create Backup of runtimeconfig.json file
                                    if (!fileInfoBackup.Exists)
                                    {
                                        fileInfo.CopyTo(fileInfoBackup.FullName);
                                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Successfully created backup file '{fileInfoBackup.FullName}'.", "UpdateRuntimeConfig");
                                    }

                                    if (fileInfo.Exists)
                                    {
                                        fileInfo.Delete();
                                    }

                                    // The old file is deleted first because FileInfo.CopyTo
                                    // without the overwrite argument throws when the target
                                    // already exists.
                                    bestMatchingConfigFile.CopyTo(fileInfo.FullName);
                                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Successfully replaced file '{fileInfo.FullName}' with '{bestMatchingConfigFile.FullName}'.", "UpdateRuntimeConfig");
                                }
                            }
                            else
                            {
                                SessionManagerLogging.WriteInfoLogEntry(GetType(), "No .NET version (.NET 8 or later) required for the installations which are integrated with this Matlab. No torneTec provided matlab config files exist for those .NET versions.", "UpdateRuntimeConfig");
                                shouldCleanUp = true;
                            }
                        }

                        // Restores only when no integration needs a .NET Core version and a backup
                        // exists; the backup is then deleted so the next replacement makes a fresh
                        // one. Without a backup the current file stays unchanged.
                        if (shouldCleanUp && fileInfoBackup.Exists)
                        {
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"The backup of the {fileInfo.Name} will now be restored.", "UpdateRuntimeConfig");
                            fileInfo.Delete();
                            fileInfoBackup.CopyTo(fileInfo.FullName);
                            fileInfoBackup.Delete();
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Successfully restored '{fileInfo.FullName}' with the backup '{fileInfoBackup.FullName}'.", "UpdateRuntimeConfig");
                        }

                        ((torneTec.Common.Matlab.Implementation.InstallService)installService).WriteMatlabRcFile();
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), $"Could not find file {fileName} in MATLAB installation '{matlabRoot}'.", "UpdateRuntimeConfig");
                    }
                }
                else
                {
                    // Reached for versions below LowestMatlabVersionWithDotNetEnv and for those at
                    // or past the extended level; only the latter get the rc file written.
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "MATLAB installation does not support a runtimeconfig.json file.", "UpdateRuntimeConfig");
                    if (supportsDotNetEnvInRuntimeConfig)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "MATLAB installation supports to specify the desired .NET version via dotnetenv command.", "UpdateRuntimeConfig");
                        ((torneTec.Common.Matlab.Implementation.InstallService)installService).WriteMatlabRcFile();
                    }
                    else
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "MATLAB installation does not support to specify the desired .NET version via dotnetenv command.", "UpdateRuntimeConfig");
                    }
                }

                // Raised on every run that gets this far, whether or not any file changed, with an
                // empty installation root.
                OnPropertyChanged("RequiredDotNetVersion", string.Empty, matlabRoot);

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "UpdateRuntimeConfig");
            }
            catch (Exception exUpdateRuntimeConfig)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exUpdateRuntimeConfig, "UpdateRuntimeConfig");
            }
        }

        /// <summary>
        /// Creates a <see cref="InstallService"/> instance.
        /// </summary>
        /// <param name="path">The path of the Matlab installation root directory.</param>
        /// <returns>The created InstallService instance.</returns>
        internal torneTec.Common.Matlab.IInstallService CreateInstallService(string path)
        {
            // Returns a service only for a root whose installation verifies; failure to create,
            // failure to verify and exceptions all give null. The callers here rely on this: a
            // non-null service stands for a verified MATLAB installation.
            try
            {
                // Interface
                IInstallService installService = installServiceProvider.CreateInstallService(path);
                if (installService != null && installService.VerifyMatlabInstallation())
                {
                    return installService;
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.CreateInstallService: MatlabIntegrationManager is not working properly.", ex);
            }
            return null;
        }

        /// <summary>
        /// Creates a <see cref="MatlabQuery"/> instance.
        /// </summary>
        /// <returns>The created MatlabQuery instance.</returns>
        internal IMatlabQuery CreateMatlabQuery()
        {
            // Returns null after an exception; MatlabCanBeIntegrated, IsIntegrated and
            // GetMatlabVersionSupport test for that before using the query.
            try
            {
                return installServiceProvider.CreateMatlabQuery();
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.CreateMatlabQuery: MatlabIntegrationManager is not working properly. Method will return null.", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets all Matlab installations.
        /// </summary>
        /// <param name="flags">Specifies, how many installations are returned.</param>
        /// <returns>An enumeration of all Matlab root full paths what corresponds to the specified flags.</returns>
        internal IList<string> GetMatlabInstallations(MatlabPlatformFilter flags)
        {
            // Returns the known MATLAB roots that match the platform flags; an exception gives an
            // empty list rather than null.
            try
            {
                // Interface
                return matlabIntInfo.GetMatlabInstallations(flags);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.GetMatlabInstallations: MatlabIntegrationManager is not working properly. Method will return an empty collection.", ex);
            }
            return new List<string>();
        }

        /// <summary>
        /// Builds (Version, Release, Path) tuples in the order of GetMatlabInstallations. Roots
        /// whose install service cannot be created are logged and left out, so the result can be
        /// shorter than the root list; an exception keeps the tuples gathered so far.
        /// </summary>
        internal List<(string Version, string Release, string Path)> GetMatlabInstallationsAndVersion(MatlabPlatformFilter platformFilter)
        {
            List<(string Version, string Release, string Path)> matlabInstallations = new List<(string Version, string Release, string Path)>();
            try
            {
                foreach (string matlabPath in GetMatlabInstallations(platformFilter))
                {
                    IInstallService installService = CreateInstallService(matlabPath);

                    if (installService is null)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), $"Could not determine version information for {matlabPath}. No such item will be added to the dictionary.", "GetMatlabInstallationsAndVersion");
                        continue;
                    }

                    matlabInstallations.Add((installService.MatlabVersionShort, installService.MatlabRelease, matlabPath));
                }
            }
            catch (Exception exGetMatlabInstallationsAndVersion)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exGetMatlabInstallationsAndVersion, "GetMatlabInstallationsAndVersion");
            }
            return matlabInstallations;
        }

        /// <summary>
        /// Gets compatible Matlab installations.
        /// </summary>
        /// <param name="platformFilter">The platform filter what states which Matlab installations will be taken into account.</param>
        /// <param name="installationSetRoot">The root path of the installation for which Matlab compatibility will be checked.</param>
        /// <returns>An enumeration of all Matlab root full paths what corresponds to the specified parameters.</returns>
        internal List<(string Version, string Release, string Path)> GetCompatibleMatlabInstallationsAndVersion(MatlabPlatformFilter platformFilter, string installationSetRoot)
        {
            List<(string Version, string Release, string Path)> matlabInstallations = new List<(string Version, string Release, string Path)>();
            try
            {
                // Each MATLAB is checked by root path through MatlabCanBeIntegrated, which looks
                // up the set and builds the install service again for every entry. Only static
                // compatibility counts here; write access and active state are not checked.
                foreach (var matlabInstallation in GetMatlabInstallationsAndVersion(platformFilter))
                {
                    if (MatlabCanBeIntegrated(installationSetRoot, matlabInstallation.Path))
                    {
                        matlabInstallations.Add(matlabInstallation);
                    }
                }
            }
            catch (Exception exGetCompatibleMatlabInstallationsAndVersion)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exGetCompatibleMatlabInstallationsAndVersion, "GetCompatibleMatlabInstallationsAndVersion");
            }
            return matlabInstallations;
        }

        /// <summary>
        /// Adds the Matlab installation when non-existent and saves the changes. If the installation is already known, nothing happens.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        internal void AddMatlabInstallationAndSave(string matlabRoot)
        {
            // Adds the root to the store and saves. No write-access check is made on this path,
            // unlike RemoveMatlabInstallationAndSave, and InstallationAdded is raised after every
            // successful save, whether or not the root was new.
            try
            {
                // Interface
                matlabIntInfo.AddMatlabInstallation(matlabRoot);
                // Interface
                matlabIntInfo.SaveChanges();
                OnPropertyChanged("InstallationAdded", string.Empty, matlabRoot);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.AddMatlabInstallationAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Removes the Matlab installation and all the corresponding preferred/integrated entries and saves the changes.
        /// </summary>
        /// <param name="path">The path items to be removed.</param>
        internal void RemoveMatlabInstallationAndSave(string path)
        {
            // Requires write access; the change event follows only a successful save, and an
            // exception skips it.
            try
            {
                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.RemoveMatlabInstallationAndSave: This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations. Method does nothing.");
                    return;
                }

                // Interface
                matlabIntInfo.RemoveMatlabInstallation(path);
                // Interface
                matlabIntInfo.SaveChanges();
                OnPropertyChanged("InstallationRemoved", string.Empty, path);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.RemoveMatlabInstallationAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Adds the torneTec Matlab hook to the specified Matlab installation and saves the changes.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        internal void AddDsMatlabHook(string matlabRoot)
        {
            // Does nothing when the hook is already present, and in that case raises no event and
            // makes no access check. Otherwise it needs write access, a verified install service
            // and CanAddDsMatlabHook, and raises InstallationAdded with the MATLAB root after
            // adding.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "AddDsMatlabHook");

                SessionManagerLogging.WriteInfoLogEntry("Specified Matlab path: '" + matlabRoot + "'.");

                if (!IsDsMatlabHookInstalled(matlabRoot))
                {
                    if (!HasMatlabIntegrationWriteAccessRight)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "This MatlabIntegrationManager instance currently does not have the right to add or remove Matlab hooks. Method does nothing.", "AddDsMatlabHook");
                        return;
                    }

                    IInstallService installService = CreateInstallService(matlabRoot);
                    if (installService == null)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "AddDsMatlabHook");
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "AddDsMatlabHook");
                        return;
                    }

                    if (!installService.CanAddDsMatlabHook)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "IInstallService.CanAddDsMatlabHook returned false. Method does nothing.", "AddDsMatlabHook");
                        return;
                    }
                    // Interface
                    installService.AddDsMatlabHook();

                    OnPropertyChanged("InstallationAdded", string.Empty, matlabRoot);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "AddDsMatlabHook");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "MatlabIntegrationManager is not working properly.", ex, "AddDsMatlabHook");
            }
        }

        /// <summary>
        /// Removes the torneTec Matlab hook from the specified Matlab installation and saves the changes.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        internal void RemoveDsMatlabHook(string matlabRoot)
        {
            // Access and install-service checks come first, then CanRemoveDsMatlabHook. Clearing
            // the integrations before the hook goes also picks new preferred MATLABs for the
            // affected installations in the same step.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "RemoveDsMatlabHook");

                SessionManagerLogging.WriteInfoLogEntry("Specified Matlab path: '" + matlabRoot + "'.");

                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations. Method does nothing.", "RemoveDsMatlabHook");
                    return;
                }

                IInstallService installService = CreateInstallService(matlabRoot);
                if (installService == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "RemoveDsMatlabHook");
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "RemoveDsMatlabHook");
                    return;
                }

                if (!installService.CanRemoveDsMatlabHook)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "IInstallService.CanRemoveDsMatlabHook returned false. Method does nothing.", "RemoveDsMatlabHook");
                    return;
                }

                // Important! Otherwise there will remain Matlab integrations which can not be removed anymore.
                ClearAllIntegratedForMatlabAndSave(matlabRoot);
                // Interface
                installService.RemoveDsMatlabHook();

                OnPropertyChanged("InstallationRemoved", string.Empty, matlabRoot);

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "RemoveDsMatlabHook");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "MatlabIntegrationManager is not working properly.", ex, "RemoveDsMatlabHook");
            }
        }

        /// <summary>
        /// Determines whether the torneTec Matlab hook of a specific Matlab installation is installed or not.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        /// <returns>True or false.</returns>
        internal bool IsDsMatlabHookInstalled(string matlabRoot)
        {
            // False both when the root does not verify and when the hook is absent; the two cases
            // differ only in the error log entry.
            bool isInstalled = false;
            try
            {
                IInstallService installService = CreateInstallService(matlabRoot);
                if (installService != null)
                {
                    // Interface
                    isInstalled = installService.IsDsMatlabHookInstalled;
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "IsDsMatlabHookInstalled");
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, string.Format("MatlabIntegrationManager is not working properly. Method will return {0}.", isInstalled), ex, "IsDsMatlabHookInstalled");
            }
            return isInstalled;
        }

        /// <summary>
        /// Determines whether the torneTec Matlab hook can be removed from a specific Matlab installation or not.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        /// <returns>True or false.</returns>
        internal bool CanRemoveDsMatlabHook(string matlabRoot)
        {
            // Returns false without any log entry when write access is missing, because it reads
            // PreconditionRequest directly rather than through the logging gate.
            bool canRemoveDsMatlabHook = false;
            try
            {
                if (PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
                {
                    IInstallService installService = CreateInstallService(matlabRoot);
                    if (installService != null)
                    {
                        // Interface
                        canRemoveDsMatlabHook = installService.CanRemoveDsMatlabHook;
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "CanRemoveDsMatlabHook");
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, string.Format("MatlabIntegrationManager is not working properly. Method will return {0}.", canRemoveDsMatlabHook), ex, "CanRemoveDsMatlabHook");
            }
            return canRemoveDsMatlabHook;
        }

        /// <summary>
        /// Determines whether the torneTec Matlab hook can be added to a specific Matlab installation or not.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation.</param>
        /// <returns>True or false.</returns>
        internal bool CanAddDsMatlabHook(string matlabRoot)
        {
            // Same pattern as CanRemoveDsMatlabHook: no access gives a silent false, and an
            // unverifiable root gives false with an error entry.
            bool canAddDsMatlabHook = false;
            try
            {
                if (PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
                {
                    IInstallService installService = CreateInstallService(matlabRoot);
                    if (installService != null)
                    {
                        // Interface
                        canAddDsMatlabHook = installService.CanAddDsMatlabHook;
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "Could not get a valid IInstallService. Method does nothing.", "CanAddDsMatlabHook");
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, string.Format("MatlabIntegrationManager is not working properly. Method will return {0}.", canAddDsMatlabHook), ex, "CanAddDsMatlabHook");
            }
            return canAddDsMatlabHook;
        }

        /// <summary>
        /// Sets a new preferred Matlab connection for a specific installation and saves the changes.
        /// </summary>
        /// <param name="installationSetRoot">The installation for which the new preferred Matlab installation is to be set.</param>
        internal void SetNewPreferredMatlabInstallation(string installationSetRoot)
        {
            // Picks the replacement from MATLABs already associated with the installation; it
            // never integrates new ones. If none remains usable, no preferred entry is set.
            try
            {
                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.SetNewPreferredMatlabInstallation: This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations.");
                    return;
                }

                // Determine new Matlab installation to set as preferred
                // If there is a 2019a 64Bit and a 2018b 64Bit Matlab installation is defined then the 2019a is chosen.
                // If there is a 2019a 64Bit and a 2012a 64Bit Matlab installation is defined then the 2019a is chosen.
                // If there is a 2019a 64Bit and a 2012a 32Bit Matlab installation is defined then the 2019a is chosen.
                // If there is a 2019a 64Bit and a 2012a 32Bit and a 2010b 64Bit then the 2019a is chosen.
                // If there is a 2019a 32Bit and a 2012a 32Bit Matlab installation is defined then the 2019a is chosen.

                // Find the 64 Bit Matlab installation with the highest version number
                // Find the 32 Bit Matlab installation with the highest version number
                // Compare the version numbers of both installations.
                // If the 64 Bit higher than the 32 Bit then set the 64 Bit installation as the new preferred one
                // If the 32 Bit higher than the 64 Bit then set the 32 Bit installation as the new preferred one
                IMatlabQuery matlabQuery = CreateMatlabQuery();
                // A null list from GetAssociatedMatlabInstallations makes the foreach throw, and
                // the outer catch then leaves the preferred entry unchanged.
                IList<string> matlabRoots = GetAssociatedMatlabInstallations(installationSetRoot);
                IInstallService matlabInstallation64Bit = null;
                IInstallService matlabInstallation32Bit = null;
                // Each root is sorted by bitness and kept when the query reports its version
                // greater than the current best of that bitness, so with two equal versions the
                // earlier root stays.
                foreach (string r in matlabRoots)
                {
                    try
                    {
                        IInstallService installService = CreateInstallService(r);
                        if (installService != null)
                        {
                            if (installService.IsNative64Bit)
                            {
                                if (matlabInstallation64Bit == null)
                                {
                                    matlabInstallation64Bit = installService;
                                }
                                else
                                {
                                    if (matlabQuery.IsSourceVersionGreaterDestinationVersion(installService.MatlabVersionShort, matlabInstallation64Bit.MatlabVersionShort))
                                    {
                                        matlabInstallation64Bit = installService;
                                    }
                                }
                            }
                            else
                            {
                                if (matlabInstallation32Bit == null)
                                {
                                    matlabInstallation32Bit = installService;
                                }
                                else
                                {
                                    if (matlabQuery.IsSourceVersionGreaterDestinationVersion(installService.MatlabVersionShort, matlabInstallation32Bit.MatlabVersionShort))
                                    {
                                        matlabInstallation32Bit = installService;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Roots that no longer verify, or that throw while being read, are
                            // cleared from the installation. Passing false stops
                            // ClearIntegratedAndSave from calling this method again, which would
                            // otherwise recurse while this loop runs.
                            ClearIntegratedAndSave(installationSetRoot, r, false);
                        }
                    }
                    catch
                    {
                        ClearIntegratedAndSave(installationSetRoot, r, false);
                    }
                }

                // The 64-bit pick is the default; the 32-bit pick replaces it only when the query
                // reports it as greater. Equal versions keep the 64-bit root, and with only one
                // bitness present, that root is used.
                IInstallService matlabInstallationWithHighestVersion = matlabInstallation64Bit ?? matlabInstallation32Bit;
                if (matlabInstallation64Bit != null && matlabInstallation32Bit != null)
                {
                    if (matlabQuery.IsSourceVersionGreaterDestinationVersion(matlabInstallation32Bit.MatlabVersionShort, matlabInstallation64Bit.MatlabVersionShort))
                    {
                        matlabInstallationWithHighestVersion = matlabInstallation32Bit;
                    }
                }

                if (matlabInstallationWithHighestVersion != null)
                {
                    // Runs the full preferred setup, including the hook check, integration if
                    // missing, the save, PreferredAdded and a ReInitializePreferredMatlab pass.
                    SetPreferredMatlabInstallationAndSave(installationSetRoot, matlabInstallationWithHighestVersion.MatlabRootFullPath);
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.SetNewPreferredMatlabInstallation: Method does nothing.", ex);
            }
        }

        /// <summary>
        /// Asks IsIntegrated for every set known to the InstallationSetServer, so sets for which
        /// IsRCPAndHILLess72 holds are judged by their classic MATLAB lookup. An exception returns
        /// the sets gathered before it.
        /// </summary>
        internal List<InstallationSet> GetIntegratedInstallations(string matlabRoot)
        {
            List<InstallationSet> integrations = new List<InstallationSet>();

            try
            {
                foreach (InstallationSet installation in SessionManager.InstallationSets)
                {
                    if (IsIntegrated(installation.RootDirectory, matlabRoot))
                    {
                        integrations.Add(installation);
                    }
                }
            }
            catch (Exception exGetIntegratedInstallations)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exGetIntegratedInstallations, "GetIntegratedInstallations");
            }

            return integrations;
        }

        /// <summary>
        /// Builds the MATLAB command text that selects the .NET runtime for this MATLAB. It is
        /// empty when the MATLAB is older than LowestMatlabVersionWithDotNetEnv, has no
        /// integrations, or those need neither .NET Core nor the .NET Framework; a null install
        /// service makes the version read throw, and the catch also leaves it empty.
        /// </summary>
        internal String GetRequiredMatlabDotNetInitialization(string matlabRoot)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "GetRequiredMatlabDotNetInitialization");

            string content = string.Empty;
            try
            {
                IInstallService installService = CreateInstallService(matlabRoot);
                IMatlabQuery matlabQuery = CreateMatlabQuery();

                if (!matlabQuery.IsSourceVersionGreaterDestinationVersion(Constants.LowestMatlabVersionWithDotNetEnv, installService.MatlabVersionShort))
                {
                    List<InstallationSet> integrations = GetIntegratedInstallations(matlabRoot);

                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Number of currently connected installations '{integrations.Count}'.", "GetRequiredMatlabDotNetInitialization");
                    if (integrations.Count > 0)
                    {
                        // if one of the integrations requires a specific core version
                        integrations.GetHighestRequiredMatlabDotNetCoreVersion(out Version dotNetVersion, out bool requiresNetFramework);
                        // A .NET Core requirement wins over a Framework requirement; Framework is
                        // chosen only when no integration needs a Core version.
                        if (dotNetVersion != null)
                        {
                            content = "[~] = dotnetenv('core');";
                            // At or past the extended level, the plain core call is replaced by
                            // the contents of the best matching dotnetenv file; when that file is
                            // missing, the plain call stays.
                            if (!matlabQuery.IsSourceVersionGreaterDestinationVersion(Constants.LowestMatlabVersionWithExtendedDotNetEnv, installService.MatlabVersionShort))
                            {
                                var file = dotNetVersion.GetBestMatchingMatlabDotNetEnv();
                                if (file == null || !file.Exists)
                                {
                                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "No appropriate dotnetenv file found. Return value will not contain a specific .NET version.", "GetRequiredMatlabDotNetInitialization");
                                }
                                else
                                {
                                    content = File.ReadAllText(file.FullName);
                                }
                            }
                        }
                        else if (requiresNetFramework)
                        {
                            content = "[~] = dotnetenv('framework');";
                        }
                    }
                }
            }
            catch (Exception exGetRequiredMatlabDotNetInitialization)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exGetRequiredMatlabDotNetInitialization, "GetRequiredMatlabDotNetInitialization");
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Method will return '{content}'.", "GetRequiredMatlabDotNetInitialization");
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "GetRequiredMatlabDotNetInitialization");
            return content;
        }

        /// <summary>
        /// Provides the Matlab integration logic to decide what version is to be written into the runtimeconfig.json file.
        /// </summary>
        /// <param name="matlabRoot">The root path of the Matlab installation.</param>
        /// <returns>The version as a string to be written into the runtimeconfig.json file.</returns>
        internal string GetBestMatchingAvailableDotNetVersion(string matlabRoot)
        {
            // Example: if the highest required Core version maps to an available 8.0 config, the
            // result is ".NET 8"; only Major is used, so 8.1 would also give ".NET 8". No Core
            // requirement but a Framework one gives ".NET Framework"; no requirement or no match
            // gives string.Empty.
            List<InstallationSet> integrations = GetIntegratedInstallations(matlabRoot);
            integrations.GetHighestRequiredMatlabDotNetCoreVersion(out Version dotNetVersion, out bool isNetFrameworkRequired);

            if (dotNetVersion != null)
            {
                Version bestMatchingVersion = dotNetVersion.GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion();

                if (bestMatchingVersion != null)
                {
                    return string.Format(".NET {0}", bestMatchingVersion.Major);
                }

                SessionManagerLogging.WriteErrorLogEntry(GetType(), "No best matching .NET version found for Matlab '" + matlabRoot + "'. Method will return an empty string.", "GetBestMatchingAvailableDotNetVersion");
            }
            else if (isNetFrameworkRequired)
            {
                return ".NET Framework";
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps each folder under MatlabRuntimeConfigFolder to a Version. A dotted name is parsed
        /// as is, so 8.0 gives 8.0 and 8.0.1 gives 8.0.1; a bare number such as 8 becomes 8.0. A
        /// name like abc throws and is skipped, and folders 8 and 8.0 both yield key 8.0, so
        /// Dictionary.Add throws on the second, which is logged and ignored.
        /// </summary>
        internal static Dictionary<Version, DirectoryInfo> AvailableMatlabRuntimeConfigDotNetVersions()
        {
            Dictionary<Version, DirectoryInfo> availableVersions = new Dictionary<Version, DirectoryInfo>();
            DirectoryInfo info = new DirectoryInfo(Constants.MatlabRuntimeConfigFolder);
            // A missing root folder makes GetDirectories throw; that is not caught here and
            // reaches the caller.
            foreach (DirectoryInfo directoryInfo in info.GetDirectories())
            {
                try
                {
                    if (directoryInfo.Name.Contains('.'))
                    {
                        Version key = new Version(directoryInfo.Name);
                        availableVersions.Add(key, directoryInfo);
                    }
                    else
                    {
                        Version key = new Version(Int32.Parse(directoryInfo.Name), 0);
                        availableVersions.Add(key, directoryInfo);
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, "Folder " + directoryInfo.FullName + " will be ignored due to an error.", ex, "AvailableMatlabRuntimeConfigDotNetVersions");
                }
            }
            return availableVersions;
        }

        /// <summary>
        /// False on exception as well as when the MATLAB is not preferred for the installation.
        /// </summary>
        internal bool IsPreferredMatlabInstallation(string instSetRoot, string matlabRoot)
        {
            try
            {
                // Interface
                return matlabIntInfo.IsPreferredMatlabInstallation(instSetRoot, matlabRoot);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.IsPreferredMatlabInstallation: MatlabIntegrationManager is not working properly. Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Sets the Matlab installation as preferred for the informed installation and saves the changes.
        /// </summary>
        /// <param name="instSetRoot">The installation for which the Matlab installation is to be set as preferred.</param>
        /// <param name="matlabRoot">The Matlab installation to be set as preferred for the informed installation.</param>
        internal void SetPreferredMatlabInstallationAndSave(string instSetRoot, string matlabRoot)
        {
            // Order: access check, hook installed, support check, integration added if missing,
            // then the preferred entry, save, PreferredAdded and a ReInitializePreferredMatlab
            // pass. The hook is added before the support check, so it is also installed for a set
            // that then turns out not to support a preferred MATLAB.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "SetPreferredMatlabInstallationAndSave");

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Parameters: instSetRoot=" + instSetRoot + ", matlabRoot=" + matlabRoot + ".", "SetPreferredMatlabInstallationAndSave");

                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations. Method does nothing.", "SetPreferredMatlabInstallationAndSave");
                    return;
                }

                if (!IsDsMatlabHookInstalled(matlabRoot))
                {
                    AddDsMatlabHook(matlabRoot);
                }

                if (!SupportsPreferredMatlab(instSetRoot))
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "The installation for the specified root path does not support preferred Matlab integrations: '" + instSetRoot + "'. Method does nothing.", "SetPreferredMatlabInstallationAndSave");
                    return;
                }

                // AddIntegratedAndSave comes back into this method through
                // UpdatePreferredMatlabInstallationIfRequired when no preferred is set; by then
                // the integration exists, so that inner call skips this step and does not loop.
                if (!IsIntegrated(instSetRoot, matlabRoot))
                {
                    AddIntegratedAndSave(instSetRoot, matlabRoot);
                }

                // Interface
                matlabIntInfo.SetPreferredMatlabInstallation(instSetRoot, matlabRoot);
                // Interface
                matlabIntInfo.SaveChanges();

                OnPropertyChanged("PreferredAdded", instSetRoot, matlabRoot);

                // Run last so other installations that lack a preferred MATLAB get one chosen in
                // the same call.
                ReInitializePreferredMatlab();
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "SetPreferredMatlabInstallationAndSave");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "MatlabIntegrationManager is not working properly.", ex, "SetPreferredMatlabInstallationAndSave");
            }
        }

        internal void ReInitializePreferredMatlab()
        {
            // Visits every set that supports a preferred MATLAB. A set without one gets a new
            // pick; a set whose preferred root no longer verifies has that integration cleared
            // (false, so no nested search) and then gets a new pick. Sets with a verified
            // preferred MATLAB are left alone.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "ReInitializePreferredMatlab");

                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.ReInitializePreferredMatlab: This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations.");
                    return;
                }

                foreach (Interfaces.IInstallationSet installation in SessionManager.InstallationSets)
                {
                    if (installation.SupportsPreferredMatlab())
                    {
                        // This method checks each time, whether a preferred Matlab installation is set for a torneTec installation.
                        // If there is no preferred Matlab installation defined, then a new Matlab installation is set as preferred automatically, if possible.
                        string installationSetRoot = installation.RootDirectory;
                        string preferredMatlabInstallation = GetPreferredMatlabInstallation(installationSetRoot);

                        if (string.IsNullOrEmpty(preferredMatlabInstallation))
                        {
                            SetNewPreferredMatlabInstallation(installationSetRoot);
                        }
                        else
                        {
                            if (CreateInstallService(preferredMatlabInstallation) == null)
                            {
                                ClearIntegratedAndSave(installationSetRoot, preferredMatlabInstallation, false);
                                SetNewPreferredMatlabInstallation(installationSetRoot);
                            }
                        }
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "ReInitializePreferredMatlab");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.ReInitializePreferredMatlab: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Determines whether a specific Matlab installation fits the requirements of a specific installation or not.
        /// The method checks e.g. whether the installation supports the Matlab version or not, whether the installation depends on any Matlab version at all or not, or whether the Matlab installation uses the same platform as the installation.
        /// </summary>
        /// <param name="installationSetRoot">The root path of the installation that is to be checked.</param>
        /// <param name="matlabRoot">The root path of the Matlab installation.</param>
        /// <returns>True or false.</returns>
        internal bool MatlabCanBeIntegrated(string installationSetRoot, string matlabRoot)
        {
            // Resolves both roots first; an unknown installation root or a MATLAB root that does
            // not verify reaches the overload as null and gives false there.
            try
            {
                return MatlabCanBeIntegrated(SessionManager.GetInstallationSet(installationSetRoot), CreateInstallService(matlabRoot));
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.MatlabCanBeIntegrated: Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether a specific Matlab installation can currently be integrated with a specific installation or not.
        /// The method checks whether the installation supports the Matlab version or not, whether the installation depends on any Matlab version at all or not, whether the Matlab installation uses the same platform as the installation or not, or whether the installation is active or is not.
        /// </summary>
        /// <param name="installationSetRoot">The root path of the installation that is to be checked.</param>
        /// <param name="matlabRoot">The root path of the Matlab installation.</param>
        /// <param name="logDetails">Indicates whether details should be logged independent of what the result is.</param>
        internal bool MatlabCanCurrentlyBeIntegrated(string installationSetRoot, string matlabRoot, bool logDetails = false)
        {
            try
            {
                // logDetails is passed through unchanged; a root that does not verify reaches the
                // overload as a null service and gives false.
                return MatlabCanCurrentlyBeIntegrated(SessionManager.GetInstallationSet(installationSetRoot), CreateInstallService(matlabRoot), logDetails);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsMatlabInstallationCurrentlyConnectable: Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Determines whether a specific Matlab installation is integrated with a specific installation or not.
        /// </summary>
        /// <param name="rootDir">The installation for which it is to be determined, whether the Matlab installation is integrated or not.</param>
        /// <param name="associatedMatlabRoot">The Matlab installation for which it is to be determined, whether it is integrated with the specified installation or not.</param>
        /// <returns>True or false.</returns>
        internal bool IsIntegrated(string rootDir, string associatedMatlabRoot)
        {
            // Sets for which IsRCPAndHILLess72 holds are answered from the query's classic lookup,
            // compared case-insensitively; all other sets ask the store. A classic set with no
            // MATLAB defined gives false.
            try
            {
                Interfaces.IInstallationSet installationSet = SessionManager.GetInstallationSet(rootDir);
                if (installationSet is null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsIntegrated: Could not get an IInstallationSet for the specified root path: " + rootDir + ". Method will return false.");
                    return false;
                }

                if (installationSet.IsRCPAndHILLess72())
                {
                    IMatlabQuery query = CreateMatlabQuery();
                    if (query == null)
                    {
                        SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.IsIntegrated: Could not create IMatlabQuery instance. Method will return false.");
                        return false;
                    }
                    query.GetMatlabInstallationForClassicTornetecInstallation(rootDir, out string matlabDefinedForClassicInstallation);
                    if (string.IsNullOrEmpty(matlabDefinedForClassicInstallation))
                    {
                        return false;
                    }
                    return string.Equals(matlabDefinedForClassicInstallation, associatedMatlabRoot, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    return matlabIntInfo.IsIntegrated(rootDir, associatedMatlabRoot);
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.IsIntegrated: MatlabIntegrationManager is not working properly. Method will return false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Integrates without asking for preferred status; a preferred MATLAB may still be set when
        /// the set has none, through UpdatePreferredMatlabInstallationIfRequired.
        /// </summary>
        internal void AddIntegratedAndSave(string rootDir, string associatedMatlabRoot)
        {
            try
            {
                AddIntegratedAndSave(rootDir, associatedMatlabRoot, false);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.AddIntegratedAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        // Checks whether there are any integrations on the specified Matlab installation which do not support multiple torneTec installations.
        internal bool ExistingIntegrationsAllowIntegration(string rootDir, string associatedMatlabRoot, out List<InstallationSet> conflictingIntegrations, out List<InstallationSet> notOfficiallySupportedIntegrations, out Version actuallyAvailableDotNetVersion)
        {
            var installationSet = SessionManager.GetInstallationSet(rootDir);
            return ExistingIntegrationsAllowIntegration(installationSet, associatedMatlabRoot, out conflictingIntegrations, out notOfficiallySupportedIntegrations, out actuallyAvailableDotNetVersion);

        }

        /// <summary>
        /// Only conflicts decide the result; the not-officially-supported list is information for
        /// the caller. If an exception occurs, the method returns false, with whatever the lists
        /// held by then.
        /// </summary>
        internal bool ExistingIntegrationsAllowIntegration(InstallationSet installationSet, string associatedMatlabRoot, out List<InstallationSet> conflictingIntegrations, out List<InstallationSet> notOfficiallySupportedIntegrations, out Version actuallyAvailableDotNetVersion)
        {
            // Starts true, so a set that needs neither .NET Core nor the .NET Framework in MATLAB
            // is allowed with both lists left empty.
            bool integrationAllowed = true;
            conflictingIntegrations = new List<InstallationSet>();
            notOfficiallySupportedIntegrations = new List<InstallationSet>();
            actuallyAvailableDotNetVersion = null;
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "ExistingIntegrationsAllowIntegration");

                // Case 1 -- installation which shall be integrated requires .NET Core
                if (installationSet.RequiresNetCoreInMatlab())
                {
                    // Example: the new set needs Core 6.0 and existing integrations need up to
                    // 8.0, so 8.0 decides which config would be in effect. If that maps to 8.0,
                    // the new set goes into the not-officially-supported list because 6.0 differs;
                    // an existing set that needs 8.0 does not.
                    var existingIntegrations = GetIntegratedInstallations(associatedMatlabRoot);
                    var dotNetRequired = installationSet.RequiredMatlabDotNetCoreVersion();
                    var netCoreRequired = dotNetRequired;
                    existingIntegrations.GetHighestRequiredMatlabDotNetCoreVersion(out Version netCoreVersionRequired, out bool netFrameworkRequired);
                    if (netCoreVersionRequired != null && netCoreRequired < netCoreVersionRequired)
                    {
                        netCoreRequired = netCoreVersionRequired;
                    }

                    actuallyAvailableDotNetVersion = netCoreRequired.GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion();
                    // Version equality compares every component, so 8.0 and 8.0.0 count as
                    // different here.
                    if (dotNetRequired != actuallyAvailableDotNetVersion)
                    {
                        notOfficiallySupportedIntegrations.Add(installationSet);
                    }

                    foreach (var integration in existingIntegrations)
                    {
                        // Existing sets that need the .NET Framework conflict with one that needs
                        // Core; a set can appear in both lists.
                        if (integration.RequiresNetFrameworkInMatlab())
                        {
                            conflictingIntegrations.Add(integration);
                        }

                        var requiredDotNetVersion = integration.RequiredMatlabDotNetCoreVersion();
                        if (requiredDotNetVersion != null && requiredDotNetVersion != actuallyAvailableDotNetVersion)
                        {
                            notOfficiallySupportedIntegrations.Add(integration);
                        }
                    }
                }
                // Case 2 -- installation which shall be integrated requires .NET Framework
                else if (installationSet.RequiresNetFrameworkInMatlab())
                {
                    // For a set that needs the .NET Framework, only existing Core-needing
                    // integrations conflict; no not-officially-supported entries are produced and
                    // actuallyAvailableDotNetVersion stays null.
                    var existingIntegrations = GetIntegratedInstallations(associatedMatlabRoot);
                    foreach (var integration in existingIntegrations)
                    {
                        if (integration.RequiresNetCoreInMatlab())
                        {
                            conflictingIntegrations.Add(integration);
                        }
                    }
                }

                // if there are any conflicting (by Case 1 or 2) integrations interested torneTec installations should check this return value
                integrationAllowed = !conflictingIntegrations.Any();
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "ExistingIntegrationsAllowIntegration");
            }
            catch (Exception exExistingIntegrationsAllowIntegration)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exExistingIntegrationsAllowIntegration, "ExistingIntegrationsAllowIntegration");
                integrationAllowed = false;
            }
            return integrationAllowed;
        }

        /// <summary>
        /// Integrates a specific torneTec installation with the specified Matlab installation if not already done and saves the changes.
        /// </summary>
        /// <param name="rootDir">The installation for which it is to be integrated.</param>
        /// <param name="associatedMatlabRoot">The Matlab installation for which it is to be integrated.</param>
        /// <param name="shouldBePreferred">Indicates whether association is to be integrated as preferred or not.</param>
        internal void AddIntegratedAndSave(string rootDir, string associatedMatlabRoot, bool shouldBePreferred)
        {
            // Order: access check, hook added if missing, current integrability, a verified
            // install service, a final hook check, then SetIntegrated and save.
            // UpdateRuntimeConfig runs after the save so the new integration is counted, and the
            // preferred handling comes last.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.Services.MatlabIntegrationManager.AddIntegratedAndSave: Start.");

                SessionManagerLogging.WriteInfoLogEntry("Specified installation: '" + rootDir + "', specified Matlab: '" + associatedMatlabRoot + "'.");

                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.AddIntegratedAndSave: This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations. Method does nothing.");
                    return;
                }

                if (!IsDsMatlabHookInstalled(associatedMatlabRoot))
                {
                    AddDsMatlabHook(associatedMatlabRoot);
                }

                if (!MatlabCanCurrentlyBeIntegrated(rootDir, associatedMatlabRoot))
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.AddIntegratedAndSave: The specified Matlab can not be integrated with the specified installation: ' " + associatedMatlabRoot + " ', '" + rootDir + "'. Method does nothing.");
                    return;
                }

                IInstallService installService = CreateInstallService(associatedMatlabRoot);
                if (installService == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.AddIntegratedAndSave: Could not create IInstallService instance for the specified Matlab root: '" + associatedMatlabRoot + "'. Method does nothing.");
                    return;
                }

                // Continues when the hook is installed, or when it is still absent but could be
                // added; it stops only when the hook is absent and cannot be added.
                if (!installService.IsDsMatlabHookInstalled)
                {
                    SessionManagerLogging.WriteInfoLogEntry("Method MatlabIntegrationManager.AddIntegratedAndSave: IInstallService.IsDSMatlabHookInstalled returned false for the specified Matlab root: " + associatedMatlabRoot);
                    if (!installService.CanAddDsMatlabHook)
                    {
                        SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.AddIntegratedAndSave: IInstallService.CanAddDsMatlabHook returned false for the specified Matlab root: " + associatedMatlabRoot + ". Method does nothing.");
                        return;
                    }
                }

                // Interface
                matlabIntInfo.SetIntegrated(rootDir, associatedMatlabRoot);
                // Interface
                matlabIntInfo.SaveChanges();
                OnPropertyChanged("IntegrationAdded", rootDir, associatedMatlabRoot);
                UpdateRuntimeConfig(associatedMatlabRoot);
                // With shouldBePreferred the MATLAB is made preferred regardless of an existing
                // preferred one; otherwise only when the set has none yet.
                if (shouldBePreferred)
                {
                    SetPreferredMatlabInstallationAndSave(rootDir, associatedMatlabRoot);
                }
                else
                {
                    UpdatePreferredMatlabInstallationIfRequired(rootDir, associatedMatlabRoot);
                }
                SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.Services.MatlabIntegrationManager.AddIntegratedAndSave: End.");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.AddIntegratedAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Integrates a specific installation set with all Matlab installations for which this installation set can be integrated and saves the changes.
        /// </summary>
        /// <param name="rootDir">The installation set for which it is to be integrated. All Matlab installations are iterated. </param>
        internal void AddAllIntegratedAndSave(string rootDir)
        {
            // Tries every known 64-bit and 32-bit MATLAB. Each accepted one goes through the
            // non-preferred path, so if the set had no preferred MATLAB, the first one integrated
            // in list order becomes preferred: with compatible roots A, B and C and none
            // preferred, A is chosen.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "AddAllIntegratedAndSave");

                SessionManagerLogging.WriteInfoLogEntry("Specified torneTec installation: '" + rootDir + "'.");

                IList<string> matlabRoots = GetMatlabInstallations(MatlabPlatformFilter.MatlabX64 | MatlabPlatformFilter.MatlabX86);
                // GetMatlabInstallations returns an empty list on failure, so the loop then has
                // nothing to do.
                if (matlabRoots != null)
                {
                    foreach (string r in matlabRoots)
                    {
                        if (MatlabCanCurrentlyBeIntegrated(rootDir, r))
                        {
                            AddIntegratedAndSave(rootDir, r);
                        }
                        else
                        {
                            SessionManagerLogging.WriteInfoLogEntry("Matlab installation '" + r + "' can not be integrated and will be ignored.");
                        }
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "AddAllIntegratedAndSave");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, "AddAllIntegratedAndSave");
            }
        }

        /// <summary>
        /// Provides the legacy Matlab integration logic behaviour to clear a specific Matlab installation from the torneTec installation.
        /// </summary>
        /// <param name="rootDir">The installation for which it is to be cleared.</param>
        /// <param name="associatedMatlabRoot">The Matlab installation that is to be cleared.</param>
        /// <param name="setNewPreferredIfRequired">Determines whether a new preferred Matlab is to be searched automatically if the Matlab installation is the currently preferred Matlab installation and will be cleared.</param>
        internal void ClearIntegratedAndSave(string rootDir, string associatedMatlabRoot, bool setNewPreferredIfRequired = true)
        {
            // Needs write access. With setNewPreferredIfRequired left at true and the cleared
            // MATLAB being preferred, PreferredRemoved follows IntegrationRemoved and a new
            // preferred MATLAB is searched; the loops here that clear several integrations pass
            // false, since that search itself calls this method.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "ClearIntegratedAndSave");
                SessionManagerLogging.WriteInfoLogEntry(GetType(), string.Format("Parameters: rootDir={0}, associatedMatlabRoot={1}, setNewPreferredIfRequired={2}.", rootDir, associatedMatlabRoot, setNewPreferredIfRequired), "ClearIntegratedAndSave");

                if (!HasMatlabIntegrationWriteAccessRight)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method MatlabIntegrationManager.ClearIntegratedAndSave: This MatlabIntegrationManager instance currently does not have the right to modify any Matlab integrations. Method does nothing.");
                    return;
                }

                // Read before ClearIntegrated, while the integration still exists; the && skips
                // the lookup when no search is wanted.
                bool preferred = setNewPreferredIfRequired && IsPreferredMatlabInstallation(rootDir, associatedMatlabRoot);

                // Interface
                matlabIntInfo.ClearIntegrated(rootDir, associatedMatlabRoot);
                // Interface
                matlabIntInfo.SaveChanges();
                OnPropertyChanged("IntegrationRemoved", rootDir, associatedMatlabRoot);
                // Runs after the save so the runtime config reflects the removal; with the last
                // integration gone, the backed-up config is restored.
                UpdateRuntimeConfig(associatedMatlabRoot);
                if (preferred)
                {
                    OnPropertyChanged("PreferredRemoved", rootDir, associatedMatlabRoot);
                    // search and set new preferred Matlab if availiable
                    SetNewPreferredMatlabInstallation(rootDir);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "ClearIntegratedAndSave");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.ClearIntegratedAndSave: MatlabIntegrationManager is not working properly.", ex);
            }
        }

        /// <summary>
        /// Provides the Matlab integration logic to clear a specific installation set from all Matlab installations with which it was integrated, yet.
        /// </summary>
        /// <param name="rootDir">The installation set that is to be cleared.</param>
        internal void ClearAllIntegratedAndSave(string rootDir)
        {
            // Clears every MATLAB associated with the installation and passes false each time, so
            // no new preferred MATLAB is searched. A null list from a failed lookup skips the
            // loop.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "ClearAllIntegratedAndSave");

                SessionManagerLogging.WriteInfoLogEntry("Specified torneTec installation: '" + rootDir + "'.");

                IList<string> matlabRoots = GetAssociatedMatlabInstallations(rootDir);
                if (matlabRoots != null)
                {
                    foreach (string r in matlabRoots)
                    {
                        ClearIntegratedAndSave(rootDir, r, false);
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "ClearAllIntegratedAndSave");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, "ClearAllIntegratedAndSave");
            }
        }

        /// <summary>
        /// Determines how a specific Matlab installation version is supported by a specific installation. The platform (32Bit/64Bit) of the Matlab version is taken into account.
        /// The installation must contain the information about the least supported Matlab version.
        /// </summary>
        /// <param name="installationSet">The installation.</param>
        /// <param name="installService">The installService that corresponds to the Matlab version for which it is to be determined how it is supported by the installation.</param>
        /// <returns>The information about how the installation supports the Matlab installation.</returns>
        internal MatlabVersionSupport GetMatlabVersionSupport(Interfaces.IInstallationSet installationSet, IInstallService installService)
        {
            // Maps MATLAB bitness against the set's MlPlatformSupport: 64-bit MATLAB fits Both,
            // Only64BitCompatible, or PlatformDependent on RTPlatform; 32-bit fits Both,
            // Only32BitCompatible, or PlatformDependent on StandardPlatform. Anything else is
            // NotSupported, and exactly one flag ends up set, so only that bitness's values are
            // used below.
            try
            {
                if (installationSet is null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.GetMatlabVersionSupport: The specified IInstallationSet parameter is null. Method will return MatlabVersionSupport.NotSupported.");
                    return MatlabVersionSupport.NotSupported;
                }

                if (installService == null || !installService.VerifyMatlabInstallation())
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.GetMatlabVersionSupport: The specified IInstallService parameter is null. Method will return MatlabVersionSupport.NotSupported.");
                    return MatlabVersionSupport.NotSupported;
                }

                IMatlabQuery query = CreateMatlabQuery();
                if (query == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.GetMatlabVersionSupport: Could not create IMatlabQuery instance. Method will return MatlabVersionSupport.NotSupported.");
                    return MatlabVersionSupport.NotSupported;
                }

                bool isNative64Bit = false;
                bool isNative32Bit = false;
                if (installService.IsNative64Bit)
                {
                    switch (installationSet.MlPlatformSupport)
                    {
                        case Interfaces.Enums.MlPlatformSupport.Both:
                        case Interfaces.Enums.MlPlatformSupport.Only64BitCompatible:
                            isNative64Bit = true;
                            break;
                        case Interfaces.Enums.MlPlatformSupport.PlatformDependent:
                            if (installationSet.PlatformType == Interfaces.Enums.PlatformType.RTPlatform)
                            {
                                isNative64Bit = true;
                                break;
                            }
                            return MatlabVersionSupport.NotSupported;
                        default:
                            return MatlabVersionSupport.NotSupported;
                    }
                }
                else
                {
                    switch (installationSet.MlPlatformSupport)
                    {
                        case Interfaces.Enums.MlPlatformSupport.Both:
                        case Interfaces.Enums.MlPlatformSupport.Only32BitCompatible:
                            isNative32Bit = true;
                            break;
                        case Interfaces.Enums.MlPlatformSupport.PlatformDependent:
                            if (installationSet.PlatformType == Interfaces.Enums.PlatformType.StandardPlatform)
                            {
                                isNative32Bit = true;
                                break;
                            }
                            return MatlabVersionSupport.NotSupported;
                        default:
                            return MatlabVersionSupport.NotSupported;
                    }
                }

                // A version the query reports as below the least supported one for its bitness is
                // NotSupported; an empty least supported value sets no bound.
                if (isNative64Bit && !string.IsNullOrEmpty(installationSet.LeastSupportedMatlabVersion64Bit) && query.IsSourceVersionGreaterDestinationVersion(installationSet.LeastSupportedMatlabVersion64Bit, installService.MatlabVersionShort))
                {
                    return MatlabVersionSupport.NotSupported;
                }

                if (isNative32Bit && !string.IsNullOrEmpty(installationSet.LeastSupportedMatlabVersion32Bit) && query.IsSourceVersionGreaterDestinationVersion(installationSet.LeastSupportedMatlabVersion32Bit, installService.MatlabVersionShort))
                {
                    return MatlabVersionSupport.NotSupported;
                }

                // Example: a 64-bit MATLAB whose version matches an entry in
                // SupportedMatlabVersions64Bit is Supported; one that passed the bound check but
                // is not listed is PartiallySupported, which MatlabCanBeIntegrated still accepts.
                List<string> versions = new List<string>();
                if (isNative64Bit)
                {
                    versions.AddRange(installationSet.SupportedMatlabVersions64Bit);
                }
                if (isNative32Bit)
                {
                    versions.AddRange(installationSet.SupportedMatlabVersions32Bit);
                }

                foreach (var s in versions)
                {
                    if (query.AreVersionsEqual(s, installService.MatlabVersionShort))
                    {
                        return MatlabVersionSupport.Supported;
                    }
                }

                return MatlabVersionSupport.PartiallySupported;
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.GetMatlabVersionSupport: Method will return MatlabVersionSupport.NotSupported.", ex);
            }
            return MatlabVersionSupport.NotSupported;
        }

        internal MatlabVersionSupport GetMatlabVersionSupport(string installationSetRoot, string matlabRoot)
        {
            try
            {
                // An unknown installation root or an unverifiable MATLAB root reaches the overload
                // as null and yields NotSupported.
                return GetMatlabVersionSupport(SessionManager.GetInstallationSet(installationSetRoot), CreateInstallService(matlabRoot));
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method torneTec.SessionManager.Services.MatlabIntegrationManager.GetMatlabVersionSupport: Method will return MatlabVersionSupport.NotSupported.", ex);
            }
            return MatlabVersionSupport.NotSupported;
        }

        /// <summary>
        /// Gets all associated installation sets.
        /// </summary>
        /// <param name="matlabRoot">The root full path of the installation to get the associated installation sets.</param>
        /// <returns>The associated installation sets.</returns>
        internal IList<string> GetAssociatedInstallationsSets(string matlabRoot)
        {
            // Returns the installation roots integrated with a MATLAB root; an exception gives an
            // empty list.
            try
            {
                // Interface
                return matlabIntInfo.GetAssociatedInstallationsSets(matlabRoot);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.GetAssociatedInstallationsSets: MatlabIntegrationManager is not working properly. Method will return an empty collection.", ex);
            }
            return new List<string>();
        }

        /// <summary>
        /// Get all associated Matlab installations.
        /// </summary>
        /// <param name="installationSetRoot">The root full path of the installation to grt the associated Matlab installations.</param>
        /// <returns>The associated Matlab installations.</returns>
        internal IList<string> GetAssociatedMatlabInstallations(string installationSetRoot)
        {
            // Unlike the other getters here, returns null after an exception, so callers must
            // check before iterating or reading Count.
            try
            {
                // Interface
                return matlabIntInfo.GetAssociatedMatlabInstallations(installationSetRoot);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method MatlabIntegrationManager.GetAssociatedMatlabInstallations: MatlabIntegrationManager is not working properly. Method will return null.", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets all associated install services.
        /// </summary>
        /// <param name="installationSetRoot">The root full path of the installation for which the version check is performed.</param>
        /// <returns>A collection of associated install services.</returns>
        internal IList<torneTec.Common.Matlab.IInstallService> GetAssociatedMatlabInstallationsInstallServices(string installationSetRoot)
        {
            // Keeps only roots whose install service verifies, in association order. A null
            // association list makes the foreach throw, and the catch then returns the empty
            // result.
            List<IInstallService> result = new List<IInstallService>();
            try
            {
                IList<string> associatedMatlabInstallations = GetAssociatedMatlabInstallations(installationSetRoot);
                foreach (string installation in associatedMatlabInstallations)
                {
                    IInstallService installService = CreateInstallService(installation);
                    if (installService != null)
                    {
                        result.Add(installService);
                    }
                }
            }
            catch (Exception exGetAssociatedMatlabInstallationsInstallServices)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "MatlabIntegrationManager is not working properly.", exGetAssociatedMatlabInstallationsInstallServices, "GetAssociatedMatlabInstallationsInstallServices");
            }

            return result;
        }

        #endregion
    }
}
