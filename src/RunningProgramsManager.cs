using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Xml.Linq;
using torneTec.SessionManager.Properties;
using torneTec.SessionManager.Services;

namespace torneTec.SessionManager
{
    /// <summary>
    /// Singleton class creating a list of GUI and non GUI programs in order to determine what programs lead to conflicts with executed InstallationSetOperations.
    /// </summary>
    internal class RunningProgramsManager
    {
        #region Constructors

        /// <summary>
        /// Both lists come from embedded resources. Each reader logs its own failure, so
        /// construction never throws. A bad resource leaves its list empty or only partly filled.
        /// </summary>
        private RunningProgramsManager()
        {
            ReadListOfExecutables();
            ReadInternalExecutableWhiteList();
        }

        #region Methods

        private void ReadInternalExecutableWhiteList()
        {
            try
            {
                var xml = XDocument.Parse(Resources.InternalExecutableWhiteList);

                // The document is validated against the ExecutableWhiteList schema resource. On
                // any error the whole internal white list is skipped rather than partly loaded.
                var validator = new XMLValidator(xml.ToString(), Resources.ExecutableWhiteList);
                if (validator.HasErrors)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(),
                        "The specified xml file is not valid. No internal white list will be considered.",
                        "ReadInternalExecutableWhiteList");
                }
                else
                {
                    foreach (var executable in xml.Descendants("Executable"))
                    {
                        // Lowercased with the invariant culture so the lookup against lowercased
                        // process names ignores case whatever the machine's locale.
                        executablesOfInternalWhiteList.Add(executable.Attribute("Name").Value.ToLower(CultureInfo.InvariantCulture));
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(),
                   true, ex, "ReadInternalExecutableWhiteList");
            }
        }

        /// <summary>
        /// Reads an xml-document stored in an embedded resource (ExecutableList.xml) and stores the contained programs
        /// </summary>
        /// <remarks> This function raises no exception. Errors are protocolled in log file.</remarks>
        private void ReadListOfExecutables()
        {
            try
            {
                // Elements whose Kind is neither GUI nor GUIless are ignored. A missing Name or
                // Kind attribute throws, and entries read before that element are kept.
                foreach (var executable in XElement.Load(new StringReader(Resources.ExecutableList)).Elements("Executable"))
                {
                    // Process.ProcessName carries no extension, so ".exe" is removed to make the
                    // names comparable. The replacement is case-sensitive and removes every
                    // occurrence.
                    var programName = executable.Attribute("Name").Value.Replace(".exe", string.Empty).ToLower(CultureInfo.InvariantCulture);
                    if (executable.Attribute("Kind").Value == "GUI")
                        executablesWithGui.Add(programName);
                    else if (executable.Attribute("Kind").Value == "GUIless")
                        executablesWithoutGui.Add(programName);
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "Error at method torneTec.SessionManager.RunningProgramsManager.ReadListOfExecutables. Method returns false.",
                    ex);
            }
        }

        /// <summary>
        /// Validates the specified executableWhiteList document and stores the contained executables.
        /// </summary>
        /// <param name="executableWhiteList">White list document.</param>
        internal void SetWhiteList(XDocument executableWhiteList)
        {
            try
            {
                // A null document is ignored without a log entry.
                if (executableWhiteList != null)
                {
                    var validator = new XMLValidator(executableWhiteList.ToString(), Resources.ExecutableWhiteList);
                    if (validator.HasErrors)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(
                            "Error at method of torneTec.SessionManager.RunningProgramsManager.SetWhiteList: " +
                            "The specified xml file is not valid. No white list will be considered.");
                    }
                    else
                    {
                        // Entries are appended to those of earlier calls. The list is never
                        // cleared, so repeated calls accumulate names.
                        foreach (var executable in executableWhiteList.Descendants("Executable"))
                        {
                            executablesOfWhiteList.Add(executable.Attribute("Name").Value.ToLower(CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "Error at method of torneTec.SessionManager.RunningProgramsManager.SetWhiteList: No white list will be considered.",
                    ex);
            }
        }

        /// <summary>
        /// Loads an xml-document from the specified executableWhiteList string and stores the contained executables.
        /// </summary>
        /// <param name="executableWhiteList">Full path of white list file.</param>
        internal void SetWhiteList(string executableWhiteList)
        {
            try
            {
                // The argument goes to XDocument.Load as a path or URI. A load failure or a
                // validation failure leaves the white list unchanged.
                var whiteList = XDocument.Load(executableWhiteList);
                SetWhiteList(whiteList);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "Error at method of torneTec.SessionManager.RunningProgramsManager.SetWhiteList: No white list will be considered.",
                    ex);
            }
        }

        #endregion

        #endregion

        #region Properties

        internal static RunningProgramsManager Instance
        {
            // Created on first access, which is when the embedded lists are read.
            get { return instance ?? (instance = new RunningProgramsManager()); }
        }

        internal bool ConflictingProgramsRunning
        {
            // Every read takes two fresh process snapshots, one for GUI and one for GUI-less
            // programs.
            get { return ConflictingPrograms.Count != 0; }
        }

        internal List<string> ConflictingPrograms
        {
            get
            {
                var allConflictingPrograms = new List<string>();

                allConflictingPrograms.AddRange(ConflictingGuiPrograms);
                allConflictingPrograms.AddRange(ConflictingGuilessPrograms);

                return allConflictingPrograms;
            }
        }

        internal List<string> ConflictingGuiPrograms
        {
            get
            {
                var conflictingGuiPrograms = new List<string>();

                // A new snapshot on every access; nothing is cached, so two consecutive reads can
                // differ.
                var processlist = Process.GetProcesses();
                foreach (var process in processlist)
                {
                    var progName = process.ProcessName.ToLower(CultureInfo.InvariantCulture);
                    if (executablesWithGui.Contains(progName) 
                        && !executablesOfWhiteList.Contains(progName) && !executablesOfInternalWhiteList.Contains(progName))
                    {
                        // The name is added in its original case, once per running instance, so
                        // two instances of one program yield two entries.
                        conflictingGuiPrograms.Add(process.ProcessName);
                    }
                }

                return conflictingGuiPrograms;
            }
        }

        internal List<string> ConflictingGuilessPrograms
        {
            get
            {
                var conflictingGuilessPrograms = new List<string>();

                var processlist = Process.GetProcesses();
                foreach (var process in processlist)
                {
                    var progName = process.ProcessName.ToLower(CultureInfo.InvariantCulture);
                    if (executablesWithoutGui.Contains(progName)
                        && !executablesOfWhiteList.Contains(progName) && !executablesOfInternalWhiteList.Contains(progName))
                    {
                        conflictingGuilessPrograms.Add(process.ProcessName);
                    }
                }

                return conflictingGuilessPrograms;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Kill the running programs that are stored in the programs list
        /// </summary>
        /// <remarks>This function raises no exception. Errors are protocolled in log file.</remarks>
        /// <param name="programs">Programs to be killed</param>
        /// <returns>True if programs list could be killed programs, else false</returns>
        private bool KillRunningPrograms(IEnumerable<string> programs)
        {
            var returnValue = true;
            // Internal white list entries are skipped first and are never killed, even when the
            // caller passes them.
            foreach (var program in programs)
            {
                if (executablesOfInternalWhiteList.Contains(program))
                    continue;
                if (executablesOfWhiteList == null || !executablesOfWhiteList.Contains(program))
                {
                    var processesList = Process.GetProcessesByName(program);
                    foreach (var currentProcess in processesList)
                    {
                        try
                        {
                            // A failure to kill one process is logged and makes the result false,
                            // but the remaining processes are still tried.
                            currentProcess.Kill();
                        }
                        catch (Exception ex)
                        {
                            SessionManagerLogging.WriteExceptionLogEntry(true,
                                "Error at method torneTec.SessionManager.RunningProgramsManager.KillRunningPrograms. Method returns false.",
                                ex);
                            returnValue = false;
                        }
                        finally
                        {
                            currentProcess.Dispose();
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Trys to kill every GUI less program which currently runs on the machine except programs that are contained in white lists.
        /// </summary>
        /// <returns>True if runninh GUI less programs could be killed, else false</returns>
        internal bool KillConflictingGuilessPrograms()
        {
            // Passes the whole GUI-less list, not only running programs; names without a running
            // process find nothing to kill. Returns true when no kill failed, including when
            // nothing was running.
            return KillRunningPrograms(executablesWithoutGui);
        }

        /// <summary>
        /// Logs the names of running conflicting GUI-less and GUI programs.
        /// </summary>
        internal void WriteConflictingProgramsToLog()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", "WriteConflictingProgramsToLog");

                // Each use of the property takes a new process snapshot, so the count check and
                // the loop may see different sets.
                if (ConflictingGuilessPrograms.Count > 0)
                {
                    string programNames = string.Empty;
                    foreach (var program in ConflictingGuilessPrograms)
                    {
                        // Builds e.g. "a; b; " with a trailing separator.
                        programNames += program;
                        programNames += "; ";
                    }
                    SessionManagerLogging.WriteInfoLogEntry("Conflicting GUI-less programs: " + programNames);
                }
                if (ConflictingGuiPrograms.Count > 0)
                {
                    string programNames = string.Empty;
                    foreach (var program in ConflictingGuiPrograms)
                    {
                        programNames += program;
                        programNames += "; ";
                    }
                    SessionManagerLogging.WriteInfoLogEntry("Conflicting GUI-based programs: " + programNames);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", "WriteConflictingProgramsToLog");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, "WriteConflictingProgramsToLog");
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// List of executable file names without their extension.
        /// </summary>
        readonly List<string> executablesWithoutGui = new List<string>();

        /// <summary>
        /// List of executable file names without their extension.
        /// </summary>
        readonly List<string> executablesWithGui = new List<string>();

        /// <summary>
        /// List of executable file names that are not allowed to kill running processes.
        /// </summary>
        readonly List<string> executablesOfWhiteList = new List<string>();

        /// <summary>
        /// List of executable file names that are not allowed to kill running processes, 
        /// because they could conflict with the Session Manager application
        /// </summary>
        readonly List<string> executablesOfInternalWhiteList = new List<string>();


        /// <summary>
        /// Instance of singleton class.
        /// </summary>
        private static RunningProgramsManager instance;

        #endregion
    }
}
