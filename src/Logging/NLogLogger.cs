/*
 * Implements the Logger contract by delegating to the singleton torneTec.SessionManager.Logger
 * instance. The constructor writes a block of diagnostic info entries about the executing assembly
 * and process: its location, image runtime and target framework, the referenced core libraries,
 * whether netstandard.dll is loaded, and its full name and file version. Any failure while
 * collecting these is logged as an exception and otherwise ignored. The log methods forward only
 * while Enabled is set, and the file path property reads and writes the wrapped logger's path.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;

namespace torneTec.SessionManager.Logging
{
    internal class NLogLogger : Logger
    {
        /// <summary>
        /// Set once in the constructor and used by every member below.
        /// </summary>
        private readonly torneTec.SessionManager.Logger wrappedLogger;

        internal NLogLogger()
        {
            // The Start and End entries go straight to the singleton outside the try block, so
            // both are written even when the diagnostics fail.
            torneTec.SessionManager.Logger.Instance.WriteInfoLogEntry(this.GetType(), "Start.", ".ctor");

            try
            {
                this.wrappedLogger = torneTec.SessionManager.Logger.Instance;
                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), "Note: NLogLogger wraps the created instance of type SessionManager.Logger.", ".ctor");

                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), "Some infos for executing SessionManager assembly will follow:", ".ctor");

                var assembly = System.Reflection.Assembly.GetExecutingAssembly();

                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"SessionManager Location:'{assembly.Location}'", ".ctor");
                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"SessionManager ImageRuntimeVersion:'{assembly.ImageRuntimeVersion}'", ".ctor");

                var referencedAssemblies = assembly.GetReferencedAssemblies().ToList();
                // Including the comma in the prefix matches only the assembly named exactly
                // mscorlib, not longer names that merely start with it.
                var mscorlibAssembly = referencedAssemblies.FirstOrDefault(refAssembly => refAssembly.FullName.StartsWith("mscorlib,"));
                if (mscorlibAssembly != null)
                {
                    this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"Referenced mscorlib: '{mscorlibAssembly.FullName}'.", ".ctor");
                }

                var netStandardAssembly = referencedAssemblies.FirstOrDefault(refAssembly => refAssembly.FullName.StartsWith("netstandard,"));
                if (netStandardAssembly != null)
                {
                    this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"Referenced netstandard: '{netStandardAssembly.FullName}'.", ".ctor");
                }

                // Without the attribute, the logged framework is an empty string.
                string targetFramework = assembly.GetCustomAttribute<TargetFrameworkAttribute>() != null ? assembly.GetCustomAttribute<TargetFrameworkAttribute>().FrameworkName : string.Empty;
                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"SessionManager TargetFramework:'{targetFramework}'", ".ctor");

                bool isDotNetCore = false;
                // Check if netstandard.dll is loaded into the target process space.
                // Any .NET Core based (self-contained or standard) and .NET based target process MUST contain netstandard.dll.
                // A more technical solution would be implemented, if such technique is known. Until then we use the module search method.
                using Process currentProcess = Process.GetCurrentProcess();
                // Cast turns the non-generic module collection into a typed sequence; the search
                // stops at the first module whose name starts with netstandard.dll.
                foreach (ProcessModule foundProcessModule in currentProcess.Modules.Cast<ProcessModule>())
                {
                    if (foundProcessModule.ModuleName.StartsWith("netstandard.dll"))
                    {
                        isDotNetCore = true;
                        break;
                    }
                }

                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"Current process is a .NET Core process: '{isDotNetCore}'", ".ctor");

                // Reads the version resource of the assembly file on disk, which can differ from
                // the assembly version contained in FullName.
                var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"SessionManager FullName:'{assembly.FullName}'", ".ctor");
                this.wrappedLogger.WriteInfoLogEntry(this.GetType(), $"SessionManager FileVersion:'{fileVersion.FileVersion}'", ".ctor");
            }
            catch(Exception ex)
            {
                // The method continues after this, so the End entry below is still written.
                torneTec.SessionManager.Logger.Instance.WriteExceptionLogEntry(this.GetType(), true, "An error occurred while collecting infos for SessionManage assembly. The exception was caught and the method will continue.", ex, ".ctor");
            }
            torneTec.SessionManager.Logger.Instance.WriteInfoLogEntry(this.GetType(), "End.", ".ctor");
        }

        public override string LogFilePath
        {
            get
            {
                return this.wrappedLogger.LogFilePath;
            }

            protected set
            {
                // Only assigns the wrapped logger's path; any follow-up depends on that logger.
                this.wrappedLogger.LogFilePath = value;
            }
        }

        internal override void WriteToCustomLogFile(string customLogFileName, int relevantThreadId)
        {
            // Null or empty names are ignored; otherwise the thread id and file name are passed in
            // the wrapped logger's order, thread id first.
            if(!string.IsNullOrEmpty(customLogFileName))
            {
                this.wrappedLogger.LogToCustomFile(relevantThreadId, customLogFileName);
            }
        }

        public override void LogInfo(string message)
        {
            // Each log method checks Enabled itself, so a disabled logger drops entries before
            // they reach the wrapped logger.
            if (this.Enabled)
            {
                this.wrappedLogger.WriteInfoLogEntry(message);
            }
        }

        public override void LogError(string message)
        {
            if (this.Enabled)
            {
                this.wrappedLogger.WriteErrorLogEntry(message);
            }
        }

        public override void LogUserResponse(string message, bool error, string userResponse)
        {
            if (this.Enabled)
            {
                // The response is appended to the text: message "Install" with response "Yes"
                // becomes "Install. UserResponse: Yes", written as an error or info entry
                // according to the flag.
                if (error)
                {
                    this.wrappedLogger.WriteErrorLogEntry(message + ". UserResponse: " + userResponse);
                }
                else
                {
                    this.wrappedLogger.WriteInfoLogEntry(message + ". UserResponse: " + userResponse);
                }
            }
        }

        public override void LogException(bool error, string message, Exception ex)
        {
            if (this.Enabled)
            {
                // The error flag is passed through, so an exception can be logged as info as well
                // as error.
                this.wrappedLogger.WriteExceptionLogEntry(error, message, ex);
            }
        }
    }
}
