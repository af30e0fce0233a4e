using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace torneTec.SessionManager
{
    /// <summary>
    /// The process-wide log writer behind <see cref="Logging.NLogLogger"/>. Entries go through NLog
    /// into the log file of this process, named and placed as <see cref="Logging.LogItemServer"/>
    /// names its file, in its entry format; a thread can be sent to a custom log file of its own.
    /// </summary>
    internal class Logger
    {
        private static Logger instance;
        private readonly NLog.Logger logger;
        private readonly Dictionary<int, string> customLogFiles = new Dictionary<int, string>();
        private Mutex logFileAccess;

        private Logger()
        {
            // The file is named as LogItemServer names it: the named mutex reserves the name for
            // this process, so a second process gets the next name.
            this.LogFilePath = Logging.LogItemServer.DetermineTraceLogPath(ref this.logFileAccess);
            FileTarget target = new FileTarget("LogFile")
            {
                FileName = "${event-properties:item=LogFile}",
                // Each entry opens and closes the file, as LogItemServer does, so the file can be
                // read and copied (SaveAs) while the process runs.
                KeepFileOpen = false,
                Encoding = Encoding.UTF8,
                Layout = "${newline}<LogItem> Type=\"${level}\"\tDate=\"${date:format=yyyy-MM-dd}\"\tTime=\"${date:format=HH\\:mm\\:ss}\"\tProcID=\"${processid}\"\tThreadID=\"${threadid}\"\tMessage=\"${message}\"${onexception:${newline}${exception:format=ToString}${newline}} </LogItem>"
            };
            LoggingConfiguration configuration = new LoggingConfiguration();
            configuration.AddRuleForAllLevels(target);
            this.logger = new LogFactory { Configuration = configuration }.GetLogger(typeof(Logger).FullName);
        }

        internal static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }

                return instance;
            }
        }

        internal string LogFilePath { get; set; }

        /// <summary>
        /// From now on, the entries of the given thread go to the file of that name (".txt" is
        /// added) in the folder of the log file.
        /// </summary>
        internal void LogToCustomFile(int threadId, string customLogFileName)
        {
            lock (this.customLogFiles)
            {
                this.customLogFiles[threadId] = customLogFileName;
            }
        }

        internal void WriteInfoLogEntry(string entry)
        {
            this.Write(LogLevel.Info, entry, null);
        }

        internal void WriteInfoLogEntry(Type callerType, string entry, [CallerMemberName] string caller = "")
        {
            this.WriteInfoLogEntry(callerType.FullName + "." + caller + ": " + entry);
        }

        internal void WriteErrorLogEntry(string entry)
        {
            this.Write(LogLevel.Error, entry, null);
        }

        internal void WriteExceptionLogEntry(bool error, string entry, Exception ex)
        {
            this.Write(error ? LogLevel.Error : LogLevel.Info, entry, ex);
        }

        internal void WriteExceptionLogEntry(Type callerType, bool error, string entry, Exception ex, [CallerMemberName] string caller = "")
        {
            this.WriteExceptionLogEntry(error, "An exception occurred at " + callerType.FullName + "." + caller + ". " + entry, ex);
        }

        private void Write(LogLevel level, string entry, Exception ex)
        {
            string logFile = this.LogFilePath;
            lock (this.customLogFiles)
            {
                if (this.customLogFiles.TryGetValue(Thread.CurrentThread.ManagedThreadId, out string customLogFileName))
                {
                    logFile = Path.Combine(Path.GetDirectoryName(logFile), customLogFileName + ".txt");
                }
            }

            LogEventInfo logEvent = new LogEventInfo(level, this.logger.Name, entry) { Exception = ex };
            logEvent.Properties["LogFile"] = logFile;
            this.logger.Log(logEvent);
        }
    }
}
