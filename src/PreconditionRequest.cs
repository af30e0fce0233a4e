/*
 * Gathers the checks that decide which write operations the session manager may perform. It checks
 * whether this process holds a named write-access mutex, whether the user is an administrator,
 * whether a reboot is pending, and whether the MATLAB integration component is installed and
 * working. A single lazily created instance runs Refresh on construction, which rebuilds the
 * Restrictions list and raises change notifications; afterwards only LogCurrentState refreshes it
 * again. The write-access flag and mutex are static, so TryGainWriteAccess should run before
 * Instance is first read, or the general write-access restriction stays listed until the next
 * Refresh.
 */
using torneTec.SessionManager.Services;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using torneTec.SessionManager.LegacyHelper.NetStandard;

namespace torneTec.SessionManager
{
    internal class PreconditionRequest : INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// When true, HasUserAdminRights reports false without asking the operating system; the
        /// cached hasUserAdminRights value is left untouched.
        /// </summary>
        private static bool simulateStandardUserRights = false;

        /// <summary>
        /// Backing field for Instance; null until the first access creates the instance.
        /// </summary>
        private static PreconditionRequest theInstance;
        /// <summary>
        /// Shared by all callers: becomes true once the named mutex is acquired, and nothing in
        /// this class sets it back to false.
        /// </summary>
        private static bool writeAccessPossible = false;
        /// <summary>
        /// Named mutex handle; null before the first attempt and after each failed attempt, kept
        /// open while ownership is held.
        /// </summary>
        private static Mutex mutexForWriteAccess;
        /// <summary>
        /// Set only by Refresh, from a directory probe on Windows; stays false on other platforms.
        /// </summary>
        private bool isTornetecMatlabIntegrationInstalled = false;
        /// <summary>
        /// Cache for the admin check, where null means not yet determined. Refresh overwrites it on
        /// each run, while HasUserAdminRights fills it only when it is null.
        /// </summary>
        private bool? hasUserAdminRights = null;
        /// <summary>
        /// Copied from MatlabIntegrationManager.Instance.IsWorkingProperly during Refresh; false
        /// when no such manager exists yet or when not running on Windows.
        /// </summary>
        private bool isMatlabIntegrationWorkingProperly = false;
        /// <summary>
        /// The same collection object for the lifetime of the instance; Refresh clears and refills
        /// it rather than replacing it, so any holder of the reference sees the refilled items.
        /// </summary>
        private readonly ObservableCollection<RestrictionItem> restrictions = new ObservableCollection<RestrictionItem>();
        /// <summary>
        /// Static switch read by every write-access check; its setter logs each change.
        /// </summary>
        private static bool bypassChecks = false;


        // constructor
        private PreconditionRequest()
        {
            // Runs all checks once at construction, so the first reader of Instance gets a
            // populated Restrictions list.
            Refresh();
        }

        /// <summary>
        /// Tries to gain the general write allowance of this application. If mutiple instances of this application
        /// are started, only one application can have the write access at a time.
        /// </summary>
        /// <returns>True, if successfully gained write allowance. False, if write allowance can not be gained.</returns>
        internal static bool TryGainWriteAccess()
        {
            SessionManagerLogging.WriteInfoLogEntry(typeof(PreconditionRequest), "Start.", "TryGainWriteAccess");

            try
            {
                if (mutexForWriteAccess == null)
                {
                    // Passing false opens or creates the mutex without taking ownership; ownership
                    // is requested separately below. Because the name has no Global\ prefix,
                    // Windows scopes it to the current session.
                    mutexForWriteAccess = new Mutex(false, "torneTec.InstallationManager.WriteAccess");
                }
                if (!writeAccessPossible)
                {
                    // Non-blocking attempt: WaitOne(0) returns false at once when another process
                    // owns the mutex. Once this has succeeded, the line is skipped on later calls,
                    // so repeat calls keep returning true without waiting again.
                    writeAccessPossible = mutexForWriteAccess.WaitOne(0);
                }

                if (!writeAccessPossible)
                {
                    // Releases the handle after a failed attempt so the next call opens the mutex
                    // anew.
                    mutexForWriteAccess.Dispose();
                    mutexForWriteAccess = null;
                }
            }
            catch (Exception ex)
            {
                // Errors, such as a failure to open the mutex, are logged and swallowed; the
                // method then reports whatever writeAccessPossible holds.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(PreconditionRequest), true, ex, "TryGainWriteAccess");
            }

            string resultMessage = writeAccessPossible ?  "Successfully gained write access." : "Could not gain write access.";
            SessionManagerLogging.WriteInfoLogEntry(typeof(PreconditionRequest), resultMessage, "TryGainWriteAccess");

            SessionManagerLogging.WriteInfoLogEntry(typeof(PreconditionRequest), "End.", "TryGainWriteAccess");

            // Fires on every successful call, including repeat calls after ownership was already
            // held, with a null sender because the method is static.
            if ((writeAccessPossible) && (GainedWriteAccess != null))
            {
                GainedWriteAccess(null, System.EventArgs.Empty);
            }

            return writeAccessPossible;
        }

        /// <summary>
        /// Static notification raised by TryGainWriteAccess whenever it returns true.
        /// </summary>
        internal static event EventHandler GainedWriteAccess;

        /// <summary>
        /// True when BypassChecks is set or when this process owns the write-access mutex; read
        /// live, so it reflects TryGainWriteAccess calls made after the last Refresh.
        /// </summary>
        internal bool HasGeneralWriteAccessRight
        {
            get
            {
                if (BypassChecks == true)
                {
                    return true;
                }
                else
                {
                    return writeAccessPossible;
                }
            }
        }

        /// <summary>
        /// Full installation check requiring admin rights and no conflicting programs; each read
        /// re-runs all checks and writes log entries.
        /// </summary>
        internal bool HasCurrentInstallationWriteAccess
        {
            get
            {
                return DetermineCurrentInstallationWriteAccess(true, true);
            }
        }

        /// <summary>
        /// Same checks as HasCurrentInstallationWriteAccess, skipping only the admin-rights check.
        /// </summary>
        internal bool HasCurrentInstallationWriteAccessWithoutAdmin
        {
            get
            {
                return DetermineCurrentInstallationWriteAccess(false, true);
            }
        }

        /// <summary>
        /// MATLAB integration changes need both the write-access mutex and admin rights; reboot
        /// state and running programs are not consulted here.
        /// </summary>
        internal bool HasCurrentMatlabIntegrationWriteAccess
        {
            get
            {
                if (BypassChecks == true)
                {
                    return true;
                }
                else
                {
                    return (HasGeneralWriteAccessRight) && (HasUserAdminRights);
                }
            }
        }


        /// <summary>
        /// Lazily creates the single instance; creation runs Refresh, so the state captured at that
        /// moment persists until LogCurrentState refreshes it.
        /// </summary>
        internal static PreconditionRequest Instance
        {
            get
            {
                if (theInstance == null)
                {
                    theInstance = new PreconditionRequest();
                    
                }
                return theInstance;
            }
        }

        /// <summary>
        /// Evaluated on every read, not cached.
        /// </summary>
        internal bool IsSystemRebootRequired
        {
            get
            {
                bool systemRebootRequired;

                // Implementation for Windows
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    try
                    {
                        // Only whether the marker key exists counts; no value inside it is read.
                        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\torneTec\_PendingReboot"))
                        {
                            //If key does not exist, then the method Microsoft.Win32.Registry.LocalMachine.OpenSubKey retuns null. 
                            if (key == null)
                            {
                                systemRebootRequired = false;
                            }
                            else
                            {
                                systemRebootRequired = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A registry error, such as denied access, is logged and treated as no
                        // reboot pending.
                        SessionManagerLogging.WriteExceptionLogEntry(true, "Internal: Evaluation of 'system reboot required' failed.", ex);
                        systemRebootRequired = false;
                    }
                }
                // Implementation for Linux
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // On Linux no marker is checked, so the result is always false.
                    return false;
                }
                else
                {
                    // Any other platform throws; Refresh and LogCurrentState catch this,
                    // DetermineCurrentInstallationWriteAccess does not.
                    throw new Exception("Unsupported OS Platform.");
                }
                return systemRebootRequired;
            }
        }

        /// <summary>
        /// Reflects the last Refresh only.
        /// </summary>
        internal bool IsTornetecMatlabIntegrationInstalled
        {
            get
            {
                return isTornetecMatlabIntegrationInstalled;
            }
        }

        /// <summary>
        /// SimulateStandardUserRights overrides everything; otherwise the cached value is used,
        /// computed on first need if Refresh has not filled it.
        /// </summary>
        internal bool HasUserAdminRights
        {
            get
            {
                if (SimulateStandardUserRights == true)
                {
                    return false;
                }
                else
                {
                    if (hasUserAdminRights == null)
                    {
                        hasUserAdminRights = DetermineHasUserAdminRights();
                    }
                    return (bool)hasUserAdminRights;
                }
            }
        }

        /// <summary>
        /// Snapshot from the last Refresh; later changes in the manager do not show here until the
        /// next Refresh.
        /// </summary>
        internal bool IsMatlabIntegrationWorkingProperly
        {
            get
            {
                return isMatlabIntegrationWorkingProperly;
            }
        }

        /// <summary>
        /// Counts only restrictions added by the last Refresh;
        /// DetermineCurrentInstallationWriteAccess hands its restriction back through an out
        /// parameter instead of adding it here.
        /// </summary>
        internal bool HasRestrictions
        {
            get
            {
                return Restrictions.Count > 0;
            }
        }

        internal ObservableCollection<RestrictionItem> Restrictions
        {
            get
            {
                return restrictions;
            }
        }

        /// <summary>
        /// Static, so setting it affects every write-access check immediately, but Restrictions
        /// changes only after the next Refresh.
        /// </summary>
        internal static bool BypassChecks
        {
            get
            {
                return bypassChecks;
            }
            set
            {
                bypassChecks = value;
                SessionManagerLogging.WriteInfoLogEntry("Property torneTec.SessionManager.PreconditionRequest.BypassChecks was set to '" + value.ToString() + "'.");
            }
        }

        /// <summary>
        /// Unlike BypassChecks, setting this is not logged; it takes effect on the next read of
        /// HasUserAdminRights.
        /// </summary>
        internal static bool SimulateStandardUserRights
        {
            get
            {
                return simulateStandardUserRights;
            }
            set
            {
                simulateStandardUserRights = value;
            }
        }

        /// <summary>
        /// Raised only by Refresh, with an empty property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised only by Refresh, always with a Reset action after the list is rebuilt.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;


        /// <summary>
        /// Rebuilds the whole precondition snapshot: clears restrictions, re-evaluates admin rights
        /// and, on Windows only, the MATLAB integration and reboot state, adding one
        /// RestrictionItem per failed condition in a fixed order. Off Windows no restriction is
        /// added. An exception aborts the rest of the rebuild and skips the change notifications;
        /// it is logged, not rethrown.
        /// </summary>
        private void Refresh()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.PreconditionRequest.Refresh: Start.");

                restrictions.Clear();
                isTornetecMatlabIntegrationInstalled = false;
                // Always recomputed here, replacing the cache that HasUserAdminRights would
                // otherwise keep.
                hasUserAdminRights = DetermineHasUserAdminRights();

                // Implementation for Windows
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // Probed first because the missing-component restriction below depends on it.
                    isTornetecMatlabIntegrationInstalled = DetermineIsTornetecMatlabIntegrationInstalled();

                    // We HAVE TO check, if a MatlabIntegrationManager exists, even if property 'HasCurrentMatlabIntegrationWriteAccess'
                    // is 'false'. This is required to remain the functionality to read created/existing matlab integrations.
                    if (MatlabIntegrationManager.InstanceExists == true)
                    {
                        isMatlabIntegrationWorkingProperly = MatlabIntegrationManager.Instance.IsWorkingProperly;
                    }
                    else
                    {
                        // If we are here, this means that the method torneTec.SessionManager.PreconditionRequest.Refresh has been called
                        // prior to the creation of a MatlabIntegrationManager instance.
                        // Therefore, property IsMatlabIntegrationWorkingProperly will be false.
                        isMatlabIntegrationWorkingProperly = false;
                        SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "A MatlabIntegrationManager has not yet been created. Because of this the property 'IsMatlabIntegrationWorkingProperly' will be null. (This does not have to be an error because an instance may be created later.", "Refresh");
                    }

                    // Goes through the property, so SimulateStandardUserRights also forces this
                    // restriction.
                    if (this.HasUserAdminRights == false)
                    {
                        string restriction = "The current user '" + Environment.UserName + "' has no administrative privileges. Some Installation Manager functionality requires administrative privileges. Examples: 1. Activation of most torneTec installations 2. Add/Remove Matlab integrations and connections to MATLAB. 3. Installing software updates.";
                        SessionManagerLogging.WriteInfoLogEntry("Restriction: missing administrative rights.");
                        AddRestriction(restriction, "Please contact your system administrator to obtain administrative privileges or torneTec support for further information.");
                    }
                    if (isTornetecMatlabIntegrationInstalled == false)
                    {
                        string restriction = "Installation Manager functionality to add/remove Matlab integrations is disabled. A required component (torneTec Matlab Integration) is not installed.";
                        SessionManagerLogging.WriteErrorLogEntry(restriction);
                        AddRestriction(restriction, "Please contact torneTec support.");
                    }
                    // Reads the registry again rather than reusing a stored value.
                    if (IsSystemRebootRequired == true)
                    {
                        string restriction = "A system reboot is pending. Installation Manager functionality is restricted.";
                        SessionManagerLogging.WriteInfoLogEntry(restriction);
                        AddRestriction(restriction, "Reboot the system to remove the resulting restrictions.");
                    }
                    // Reported only when a manager exists; a missing manager already set the flag
                    // to false above and is logged, not listed as a restriction.
                    if ((isMatlabIntegrationWorkingProperly == false) && (MatlabIntegrationManager.InstanceExists == true))
                    {
                        // The wording says 'read/modify' when MATLAB write access is available
                        // (mutex held and admin, or checks bypassed), otherwise 'read'.
                        string restriction = "Failed to properly initialize the functionality to " + (HasCurrentMatlabIntegrationWriteAccess == true ? "read/modify" : "read") + " MATLAB integrations. This functionality is now disabled.";
                        SessionManagerLogging.WriteErrorLogEntry(restriction);
                        AddRestriction(restriction, "Please contact torneTec support.");
                    }
                    // Reads the static flag at this moment; if TryGainWriteAccess succeeds later,
                    // this restriction remains until the next Refresh. BypassChecks suppresses it.
                    if (this.HasGeneralWriteAccessRight == false)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("Could not gain permission");
                        sb.AppendLine("1. to activate/deactivate torneTec installations.");
                        sb.AppendLine("2. to modify MATLAB integrations/connections.");
                        sb.AppendLine("3. to decrypt encrypted archives.");
                        sb.Append("4. to install software updates");
                        string restriction = sb.ToString();
                        // Line breaks from AppendLine are stripped so the log gets a single line;
                        // the restriction text itself keeps them.
                        SessionManagerLogging.WriteInfoLogEntry(restriction.Replace("\n", "").Replace("\r", ""));
                        AddRestriction(restriction, "Only one program can get the permission at a time. Close that other running program. Then restart this program.");
                    }
                }

                // An empty property name tells listeners that all properties may have changed.
                OnPropertyChanged("");
                // Reset tells listeners to re-read the whole Restrictions list rather than apply
                // item-level changes.
                OnCollectionChanged();

                SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.PreconditionRequest.Refresh: End.");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method PreconditionRequest.Refresh. PreconditionRequest is not working properly.", ex);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }


        /// <summary>
        /// On Windows, checks the current process identity for the built-in Administrators role,
        /// and errors there are logged and give false. On Linux it compares the user name with
        /// root, and any other platform throws.
        /// </summary>
        private bool DetermineHasUserAdminRights()
        {
            bool hasAdminRights = false;

            // Implementation for Windows
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                try
                {
                    WindowsIdentity identity = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(identity);
                    hasAdminRights = principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method PreconditionRequest.DetermineHasUserAdminRights. PreconditionRequest is not working properly.", ex);
                }
            }
            // Implementation for Linux
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Only an exact, case-sensitive match with the name root counts.
                hasAdminRights = Environment.UserName.Equals("root");
            }
            else
            {
                throw new Exception("Unsupported OS Platform.");
            }

            return hasAdminRights;

        }

        /// <summary>
        /// Looks for a subfolder named MATLAB Integration Base inside the tornetec folder of the
        /// common program files, first in the 32-bit location and then in the 64-bit one. It
        /// returns true as soon as one exists, and false off Windows or on any error.
        /// </summary>
        private bool DetermineIsTornetecMatlabIntegrationInstalled()
        {
            bool result = false;

            //For Linux we do not have a MATLAB integration
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                try
                {
                    //Search for "MATLAB Integration Base" for 32bit systems.
                    DirectoryInfo di = new DirectoryInfo(Path.Combine(EnvironmentAccess32.CommonProgramFiles, "tornetec"));
                    // di.Exists short-circuits, so GetDirectories never runs on a missing folder;
                    // the pattern has no wildcard and matches that exact subfolder name.
                    result = di.Exists && di.GetDirectories("MATLAB Integration Base").Length != 0;

                    if (result == false)
                    {
                        //Search for "MATLAB Integration Base" for 64bit systems.
                        di = new DirectoryInfo(Path.Combine(EnvironmentAccess64.CommonProgramFiles, "tornetec"));
                        result = di.Exists && di.GetDirectories("MATLAB Integration Base").Length != 0;
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method PreconditionRequest.DetermineIsTornetecMatlabIntegrationInstalled. PreconditionRequest is not working properly.", ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps creation and insertion so that a failure on one restriction does not abort
        /// Refresh; Add also raises the collection's own per-item notification besides the Reset
        /// raised at the end of Refresh.
        /// </summary>
        private void AddRestriction(string restriction, string solution)
        {
            try
            {
                RestrictionItem newItem = new RestrictionItem(restriction, solution);
                restrictions.Add(newItem);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Error in method PreconditionRequest.AddRestriction. PreconditionRequest is not working properly.", ex);
            }
        }

        /// <summary>
        /// Refreshes first so the logged values and Restrictions match the current environment,
        /// then logs each property. Getters that call DetermineCurrentInstallationWriteAccess write
        /// their own start and result entries in between, and the MATLAB values are logged on
        /// Windows only.
        /// </summary>
        internal void LogCurrentState()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", "LogCurrentState");
                Refresh();
                SessionManagerLogging.WriteInfoLogEntry("Value of 'HasGeneralWriteAccessRight': " + HasGeneralWriteAccessRight.ToString());
                SessionManagerLogging.WriteInfoLogEntry("Value of 'HasCurrentInstallationWriteAccess': " + HasCurrentInstallationWriteAccess.ToString());
                SessionManagerLogging.WriteInfoLogEntry("Value of 'HasCurrentInstallationWriteAccessWithoutAdmin': " + HasCurrentInstallationWriteAccessWithoutAdmin.ToString());
                SessionManagerLogging.WriteInfoLogEntry("Value of 'IsSystemRebootRequired': " + IsSystemRebootRequired.ToString());
                SessionManagerLogging.WriteInfoLogEntry("Value of 'HasUserAdminRights': " + HasUserAdminRights.ToString());
                SessionManagerLogging.WriteInfoLogEntry("Value of 'BypassChecks': " + BypassChecks.ToString());

                // Implementation for Windows
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    SessionManagerLogging.WriteInfoLogEntry("Value of 'HasCurrentMatlabIntegrationWriteAccess': " + HasCurrentMatlabIntegrationWriteAccess.ToString());
                    SessionManagerLogging.WriteInfoLogEntry("Value of 'IsTornetecMatlabIntegrationInstalled': " + IsTornetecMatlabIntegrationInstalled.ToString());
                    SessionManagerLogging.WriteInfoLogEntry("Value of 'IsMatlabIntegrationWorkingProperly': " + IsMatlabIntegrationWorkingProperly.ToString());
                }
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", "LogCurrentState");

            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "LogCurrentState");
            }
        }


        /// <summary>
        /// Overload for callers that need only the answer; the restriction describing a failure is
        /// discarded.
        /// </summary>
        internal bool DetermineCurrentInstallationWriteAccess(bool adminRightsRequired, bool conflictingProgramsNotAllowed)
        {
            RestrictionItem restrictionItem;

            return DetermineCurrentInstallationWriteAccess(adminRightsRequired, conflictingProgramsNotAllowed, out restrictionItem);
        }


        /// <summary>
        /// Checks run in a fixed order, and the first failing check decides both the false result
        /// and the single restriction returned; later checks are not evaluated. Example: admin
        /// required, mutex held, user not admin, conflicting programs running gives check 2
        /// failing, the admin restriction returned, and RunningProgramsManager not queried.
        /// </summary>
        internal bool DetermineCurrentInstallationWriteAccess(bool adminRightsRequired, bool conflictingProgramsNotAllowed, out RestrictionItem restrictionItem)
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), string.Format("Start. Parameters: 'adminRightsRequired'='{0}', 'conflictingProgramsNotAllowed'='{1}'.", adminRightsRequired, conflictingProgramsNotAllowed), "DetermineCurrentInstallationWriteAccess");
            // Set before any return, so the out value is null on every success path, including the
            // bypass.
            restrictionItem = null;

            // The method must return the value 'true' if property 'BypassChecks' is 'true'.
            if (BypassChecks == true)
            {
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Property 'BypassChecks' is 'true'. Method will return true.", "DetermineCurrentInstallationWriteAccess");
                return true;
            }

            // Check 1: HasGeneralWriteAccessRight
            if (HasGeneralWriteAccessRight == false)
            {
                // Mutex ownership is checked first, whatever the two flags say.
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Property 'HasGeneralWriteAccessRight' is 'false'. Method will return false.", "DetermineCurrentInstallationWriteAccess");
                restrictionItem = new RestrictionItem("Could not gain permission to modify torneTec installations. Only one process can have this " +
                    "right at a time. Probably another process already has this right. Activating/Deactivating torneTec installations is not possible. " +
                    "Modifying MATLAB connections is not possbile. Decrypting encrypted archives is not possible.",
                    "Close the other running program which currently has the right to modifify torneTec installations. Then restart this program.");
                return false;
            }

            // Check 2: adminRightsRequired
            if (adminRightsRequired && HasUserAdminRights == false)
            {
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Property 'HasUserAdminRights' is 'false'. Method will return false.", "DetermineCurrentInstallationWriteAccess");
                restrictionItem = new RestrictionItem("Due to missing administrative privileges it is not possible to modify torneTec installations.",
                    "Restart this program with administrative privileges.");
                return false;
            }

            // Check 3: conflictingProgramsNotAllowed
            if (conflictingProgramsNotAllowed && RunningProgramsManager.Instance.ConflictingProgramsRunning == true)
            {
                // Queried only when the caller asks for it; the conflicting programs are logged
                // and listed in the restriction text.
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Property 'ConflictingProgramsRunning' is 'true'. Method will return false.", "DetermineCurrentInstallationWriteAccess");
                RunningProgramsManager.Instance.WriteConflictingProgramsToLog();
                restrictionItem = new RestrictionItem("These conflicting programs are running: " + RunningProgramsManager.Instance.ConflictingPrograms.ContentsToString() + ". Changes to torneTec installations are not possible due to conflicting running programs.",
                    "Close the conflicting running programs.");
                return false;
            }

            // Check 4: IsSystemRebootRequired
            if (IsSystemRebootRequired == true)
            {
                // Checked last; read live from the registry on Windows and always false on Linux.
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Property 'IsSystemRebootRequired' is 'true'. Method will return false.", "DetermineCurrentInstallationWriteAccess");
                restrictionItem = new RestrictionItem("Due to a pending reboot it is not possible to modify torneTec installations.",
                    "Reboot the system.");
                return false;
            }

            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "All checks have been passed successfully. Method will return 'true'.", "DetermineCurrentInstallationWriteAccess");
            return true;
        }

        /// <summary>
        /// Full check that also returns the blocking restriction, or null when access is granted.
        /// </summary>
        internal bool GetHasCurrentInstallationWriteAccess(out RestrictionItem restriction)
        {
            return DetermineCurrentInstallationWriteAccess(true, true, out restriction);
        }

        /// <summary>
        /// As GetHasCurrentInstallationWriteAccess, but without requiring admin rights; all other
        /// checks still apply.
        /// </summary>
        internal bool GetHasCurrentInstallationWriteAccessWithoutAdmin(out RestrictionItem restriction)
        {
            return DetermineCurrentInstallationWriteAccess(false, true, out restriction);
        }

    }
}
