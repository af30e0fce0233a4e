using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace torneTec.SessionManager.Logging
{
    /// <summary>
    /// Logger that writes log items into a trace file.
    /// </summary>
    public class LogItemServer : Logger
    {
        /// <summary>
        /// Determines the number of log items that should be kept in the log item list
        /// </summary>
        private const int MinRemainingLogItems = 500;

        /// <summary>
        /// The maximum size of the log file
        /// </summary>
        internal const int MaxLogFileSize = 2000000;

        /// <summary>
        /// Stores the log file path
        /// </summary>
        private string logFilePath;

        /// <summary>
        /// Mutex for the file access
        /// </summary>
        private Mutex logFileAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogItemServer"/> class.
        /// </summary>
        internal LogItemServer()
            : base()
        {
            // The constructor fixes the trace file path and writes the header block at once, so a
            // new file always starts with process and version details.
            this.Initialize();
        }

        /// <summary>
        /// Initializes the object
        /// </summary>
        private void Initialize()
        {
            // The path must be determined first, because determining it also acquires the named
            // mutex that reserves the file name for this process. A path assigned through
            // LogFilePath is kept.
            this.logFilePath = this.logFilePath ?? DetermineTraceLogPath(ref this.logFileAccess);
            // The header is appended, not written over, so an existing file of the same name keeps
            // its earlier entries.
            File.AppendAllText(new FileInfo(this.LogFilePath).FullName, GenerateLogFileInfo(), Encoding.UTF8);
        }

        /// <summary>
        /// Gets or sets the log file path.
        /// </summary>
        /// <value>
        /// The log file path.
        /// </value>
        public override string LogFilePath
        {
            get
            {
                return this.logFilePath;
            }

            protected set
            {
                this.logFilePath = value;
                // Setting the path runs Initialize again, which writes the header block into the
                // file at the assigned path.
                this.OnLogFilePathChanged();
            }
        }

        /// <summary>
        /// Gets the installation manager directory info.
        /// </summary>
        /// <value>
        /// The installation manager directory info.
        /// </value>
        internal static DirectoryInfo InstallationManagerLogFileFolder
        {
            get
            {
                DirectoryInfo result;

                // If the shared folder cannot be opened or created, for example because access is
                // denied, logging falls back to the temp folder instead of failing.
                try
                {
                    result = new DirectoryInfo(Constants.ProgramDataTornetecInstallationManagerFolder);

                    if (!result.Exists)
                    {
                        result.Create();
                    }
                }
                catch (Exception)
                {
                    result = new DirectoryInfo(Path.GetTempPath());
                }

                return result;
            }
        }

        /// <summary>
        /// Generates the log file info.
        /// </summary>
        /// <returns></returns>
        private string GenerateLogFileInfo()
        {
            try
            {
                StringBuilder resultText = new StringBuilder();

                // Build the AssemblyFileVersion attribute
                var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                var assemblyFileVersionAttribute = executingAssembly.GetCustomAttribute<AssemblyFileVersionAttribute>();

                // The main module represents the executable file itself
                using Process currentProcess = Process.GetCurrentProcess();

                // Without a main module the process and product fields are left out, yet the
                // closing quote below is still appended.
                if (currentProcess.MainModule != null)
                {
                    String mainModulePath = currentProcess.MainModule.FileName;
                    FileVersionInfo mainModuleFileVersion = FileVersionInfo.GetVersionInfo(mainModulePath);

                    resultText.Append("<LogFileInfo>");

                    DateTime loggingTimeValue = DateTime.Now;

                    resultText.Append("\tDate=\"");
                    resultText.Append(loggingTimeValue.ToString("yyyy-MM-dd"));
                    resultText.Append("\"");

                    resultText.Append("\tTime=\"");
                    resultText.Append(loggingTimeValue.ToString("HH:mm:ss"));
                    resultText.Append("\"");

                    resultText.Append("\tProcessName=\"");
                    resultText.Append(currentProcess.ProcessName);
                    resultText.Append("\"");

                    resultText.Append("\tMainModulePath=\"");
                    resultText.Append(mainModulePath);
                    resultText.Append("\"");

                    resultText.Append("\tMainModuleProductName=\"");
                    resultText.Append(mainModuleFileVersion.ProductName);
                    resultText.Append("\"");

                    resultText.Append("\tMainModuleProductVersion=\"");
                    resultText.Append(mainModuleFileVersion.ProductVersion);
                    resultText.Append("\"");

                    resultText.Append("\tMainModuleFileVersion=\"");
                    resultText.Append(mainModuleFileVersion.FileVersion);
                }

                resultText.Append("\"");
                resultText.Append("\tAssemblyName=\"");
                resultText.Append(executingAssembly.FullName);
                resultText.Append("\"");
                resultText.Append("\tAssemblyFileVersion=\"");
                // A missing AssemblyFileVersion attribute throws here, and the catch then returns
                // the fixed error header.
                resultText.Append(assemblyFileVersionAttribute.Version);
                resultText.Append("\"");
                resultText.Append("\t</LogFileInfo>");

                return resultText.ToString();
            }
            catch (Exception)
            {
                return "<LogFileInfo>\tAn error occurred when creating log file information.\t</LogFileInfo>";
            }
        }

        /// <summary>
        /// Writes a log item into the trace log file, one call at a time.
        /// </summary>
        /// <param name="message">The information to log.</param>
        /// <param name="error">A flag indicating, whether the informaiton is an error or not.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="userResponse">The user response.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void WriteToLogGeneric(string message, bool error, Exception ex, string userResponse)
        {
            try
            {
                if (this.Enabled)
                {
                    FileInfo traceFile = new FileInfo(this.LogFilePath);
                    // A file removed while the process runs is created again with a fresh header
                    // before the entry is written.
                    if (!traceFile.Exists)
                    {
                        File.WriteAllText(traceFile.FullName, GenerateLogFileInfo(), Encoding.UTF8);
                        traceFile.Refresh();
                    }

                    // Check the log and remove some entries, if the allowed size limit is reached 
                    if (traceFile.Length > MaxLogFileSize)
                    {
                        // only execute the size check on demand, due to better performance)
                        try
                        {
                            String fileContents = File.ReadAllText(traceFile.FullName, Encoding.UTF8);
                            MatchCollection matches = Regex.Matches(fileContents, "</LogItem>");

                            // Only the newest MinRemainingLogItems entries are kept. For example,
                            // 1200 closing tags give 700 entries to remove.
                            int entriesToRemove = Math.Max(0, matches.Count - MinRemainingLogItems);

                            if (entriesToRemove > 0)
                            {
                                // The cut ends just after the closing tag of the last entry to
                                // remove. With 700 to remove, that is the end of the 700th tag, at
                                // index 699.
                                int indexToCutFurther = matches[entriesToRemove - 1].Index + "</LogItem>".Length;

                                string stringToWrite = fileContents.Remove(0, indexToCutFurther);
                                stringToWrite = stringToWrite.Trim('\n', '\r', ' ');
                                stringToWrite += Environment.NewLine;
                                // The old header is cut off together with the oldest entries, so a
                                // new header is put in front of what remains.
                                stringToWrite = GenerateLogFileInfo() + stringToWrite;

                                File.WriteAllText(traceFile.FullName, stringToWrite, Encoding.UTF8);
                                traceFile.Refresh();
                            }
                        }
                        catch (Exception)
                        {
                            // skip log item removal
                        }
                    }

                    // Write infos, if needed
                    StringBuilder resultText = new StringBuilder();

                    // Put a line break just in case the old entry was badly formatted
                    resultText.Append(Environment.NewLine);
                    resultText.Append("<LogItem>");
                    resultText.Append(" Type=");
                    resultText.Append((error) ? "\"Error\"" : "\"Info\"");

                    var loggingTimeValue = DateTime.Now;

                    resultText.Append("\tDate=\"");
                    resultText.Append(loggingTimeValue.ToString("yyyy-MM-dd"));
                    resultText.Append("\"");

                    resultText.Append("\tTime=\"");
                    resultText.Append(loggingTimeValue.ToString("HH:mm:ss"));
                    resultText.Append("\"");

                    resultText.Append("\tProcID=\"");
                    resultText.Append(Process.GetCurrentProcess().Id);
                    resultText.Append("\"");

                    resultText.Append("\tThreadID=\"");
                    resultText.Append(Thread.CurrentThread.ManagedThreadId);
                    resultText.Append("\"");

                    resultText.Append("\tMessage=\"");
                    resultText.Append(message);
                    resultText.Append("\"");
                    
                    // The user response attribute is written only when a non-empty response is
                    // given.
                    if (!string.IsNullOrEmpty(userResponse))
                    {
                        resultText.Append("\tUserResponse=\"");
                        resultText.Append(userResponse);
                        resultText.Append("\"");
                    }

                    if (ex != null)
                    {
                        resultText.Append(Environment.NewLine);
                        // The exception is written through its ToString text, so the message, the
                        // stack trace and any inner exceptions appear on their own lines within
                        // the entry.
                        resultText.Append(ex);
                        resultText.Append(Environment.NewLine);
                    }

                    resultText.Append(" </LogItem>");

                    // Convert text into a byte array
                    byte[] dataToWrite = new UTF8Encoding().GetBytes(resultText.ToString());
                    // FileMode.Append creates the file if it was deleted since the check above,
                    // and every write opens and closes its own stream.
                    using (FileStream writeFileStream = new FileStream(traceFile.FullName, FileMode.Append, FileAccess.Write))
                    {
                        writeFileStream.Write(dataToWrite, 0, dataToWrite.Length);
                    }
                }
            }
            catch (Exception)
            {
                // skip when the log has a problem
            }
        }

        /// <summary>
        /// Determines the default name of the trace log.
        /// </summary>
        /// <param name="logFileAccess">Receives the named mutex that reserves the name for this process.</param>
        /// <returns>Name of the trace log or a custom filename</returns>
        internal static string DetermineTraceLogPath(ref Mutex logFileAccess)
        {
            string path = Path.Combine(InstallationManagerLogFileFolder.FullName, "torneTec_InstallationManagerLog_");
            string processName = string.Empty;

            try
            {
                // find the first free name
                int suffix = 1;

                // First get the current process
                using Process currentProcess = Process.GetCurrentProcess();

                processName = currentProcess.ProcessName;

                // On Linux use username at program file name
                if(RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // On Linux the user name is added to the name, so different users running the
                    // same process get different mutexes and files.
                    processName += "_" + Environment.UserName;
                }
                string firstName = processName;

                // The named mutex reserves a file name across processes. Each running instance
                // holds one name, and later instances get a numbered suffix.
                logFileAccess = new Mutex(false, processName);
                // WaitOne(0) does not block. A name held by another process makes the loop try the
                // next suffix, so the second instance gets "_1" and the third "_2".
                while (!logFileAccess.WaitOne(0))
                {
                    // get the filepath just for this run
                    // Hint: we add the suffix between mutexname and .txt to place all log files from the same installer after each other
                    // This makes the file easier readable
                    processName = firstName + "_" + suffix.ToString();
                    logFileAccess.Dispose();
                    logFileAccess = new Mutex(false, processName);
                    suffix++;
                }
            }
            catch (Exception)
            {
                // keep the name determined so far
            }

            // On any failure the name chosen so far is used, which may be the same name another
            // instance is writing to.
            return path + processName + ".txt";
        }

        /// <summary>
        /// Handles the change of LogFilePath
        /// </summary>
        protected virtual void OnLogFilePathChanged()
        {
            this.Initialize();
        }

        /// <summary>
        /// Custom log files are not supported by this logger; only an info entry is written.
        /// </summary>
        /// <param name="customLogFileName">Name of the custom log file.</param>
        /// <param name="relevantThreadId">The relevant thread id. 0 means 'do not change the current thread id', any other value means 'change the current thread id to this value'.</param>
        internal override void WriteToCustomLogFile(string customLogFileName, int relevantThreadId)
        {
            // This only records an info entry in the normal trace file and does not switch files.
            LogInfo("torneTec.SessionManager.Logging.LogItemServer.WriteToCustomLogFile: This logger does not support custom log files. Method does nothing.");
        }

        /// <summary>
        /// Error function
        /// </summary>
        /// <param name="message">The message to log.</param>
        public override void LogError(string message)
        {
            this.WriteToLogGeneric(message, true, null, string.Empty);
        }

        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="message">The message.</param>
        /// <param name="ex">The exception.</param>
        public override void LogException(bool error, string message, Exception ex)
        {
            this.WriteToLogGeneric(message, error, ex, string.Empty);
        }

        /// <summary>
        /// Info log function
        /// </summary>
        /// <param name="message">The message to log.</param>
        public override void LogInfo(string message)
        {
            this.WriteToLogGeneric(message, false, null, string.Empty);
        }

        /// <summary>
        /// Logs the user response.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="userResponse">The user response.</param>
        public override void LogUserResponse(string message, bool error, string userResponse)
        {
            this.WriteToLogGeneric(message, error, null, userResponse);
        }
    }
}
