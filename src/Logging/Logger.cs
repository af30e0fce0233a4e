/*
 * Supplies one lazily created logger for the whole process, whose concrete type is chosen on first
 * use. It is the built-in LogItemServer when UseBuiltInLogger is set, otherwise NLogLogger, with
 * LogItemServer as the fallback if construction throws. Subclasses do the actual writing through
 * the abstract Log* members, and the Write*LogEntry helpers only build message text and forward to
 * them. Both ILogging interfaces are served by the same instance. A static assembly-resolve hook
 * lets assemblies that fail to load be searched for in the logger directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Logging;
using torneTec.SessionManager.Misc;

namespace torneTec.SessionManager.Logging
{
    public abstract class Logger : ILogging, torneTec.SessionManagerInterfaces.ILogging
    {
        private static Logger instance;
        private static bool useBuiltInLogger;
        /// <summary>
        /// Names of assemblies that CurrentDomainAssemblyResolve is resolving right now; a name
        /// found here means a lookup for it is already under way.
        /// </summary>
        private static readonly List<string> UnansweredRequests;
        private static readonly object LockObject;

        public abstract string LogFilePath { get; protected set; }

        internal abstract void WriteToCustomLogFile(string customLogFileName, int relevantThreadId);

        public abstract void LogError(string message);

        public abstract void LogException(bool error, string message, Exception ex);

        public abstract void LogInfo(string message);

        public abstract void LogUserResponse(string message, bool error, string userResponse);

        private bool enabled = true;

        protected Logger()
        {
        }

        /// <summary>
        /// Runs before Logger is first used, so the resolve hook is in place before CreateLogger
        /// constructs either logger type.
        /// </summary>
        static Logger()
        {
            Logger.UnansweredRequests = new List<string>();
            Logger.LockObject = new object();
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Logger.CurrentDomainAssemblyResolve);
        }

        private static Logger CreateLogger()
        {
            Logger logger;

            // Any exception while constructing the chosen logger is caught and replaced by a
            // LogItemServer, which then records the failure as its first entry.
            try
            {
                if (Logger.UseBuiltInLogger)
                {
                    logger = new LogItemServer();
                }
                else
                {
                    logger = new NLogLogger();
                }
            }
            catch (Exception exception)
            {
                logger = new LogItemServer();
                logger.LogException(true, "An error occurred at method torneTec.SessionManager.Logging.Logger.CreateLogger", exception);
            }

            // Written to whichever logger was produced, so the log shows which type ended up in
            // use.
            logger.LogInfo(string.Format("Method torneTec.SessionManager.Logging.Logger.CreateLogger: Created logger instance of type {0}. (Property UseBuiltInLogger is {1}).", logger.GetType(), Logger.UseBuiltInLogger));

            return logger;
        }

        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly returnAssemblyResult;

            // Monitor locks are re-entrant, so if ResolveInDirectory raises another resolve event
            // for the same name on this thread, the Contains check returns null instead of
            // recursing; other threads wait until the current lookup finishes.
            lock (Logger.LockObject)
            {
                if (Logger.UnansweredRequests.Contains(args.Name))
                {
                    returnAssemblyResult = null;
                }
                else
                {
                    Logger.UnansweredRequests.Add(args.Name);
                    Assembly resolvedAssembly = AssemblyResolve.ResolveInDirectory(Constants.LoggerDirectory, args);
                    // Removed after the lookup so a later, independent request for the same name
                    // is tried anew.
                    Logger.UnansweredRequests.Remove(args.Name);

                    returnAssemblyResult = resolvedAssembly;
                }
            }

            return returnAssemblyResult;
        }

        #region Properties

        /// <summary>
        /// Read only by CreateLogger, so it must be set before Instance is first read; changing it
        /// afterwards does not replace the cached logger.
        /// </summary>
        internal static bool UseBuiltInLogger
        {
            get { return Logger.useBuiltInLogger; }
            set { Logger.useBuiltInLogger = value; }
        }

        internal static bool InstanceExists
        {
            get { return Logger.instance != null; }
        }

        public static Logger Instance
        {
            get
            {
                // Created on first access and kept in the static field; later calls return that
                // same object.
                if (Logger.instance == null)
                {
                    Logger.instance = Logger.CreateLogger();
                }

                return Logger.instance;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public IEnumerable<ILogItem> LogItems
        {
            get
            {
                return new List<ILogItem>();
            }
        }

        #endregion

        internal void ShowLogFile()
        {
            Process.Start(this.LogFilePath);
        }

        #region Public methods

        public void WriteErrorLogEntry(string entry)
        {
            this.LogError(entry);
        }

        /// <summary>
        /// CallerMemberName fills caller with the calling method's name, so a call from method
        /// Start of class My.App.Worker with entry "Done" writes "My.App.Worker.Start: Done".
        /// </summary>
        public void WriteErrorLogEntry(Type callerType, string entry, [CallerMemberName] string caller = "")
        {
            this.WriteErrorLogEntry(callerType.FullName + "." + caller + ": " + entry);
        }

        public void WriteExceptionLogEntry(bool error, string entry, Exception ex)
        {
            this.LogException(error, entry, ex);
        }

        public void WriteExceptionLogEntry(Type callerType, bool error, Exception ex, [CallerMemberName] string caller = "")
        {
            this.WriteExceptionLogEntry(error, "An exception occurred at " + callerType.FullName + "." + caller + ".", ex);
        }

        /// <summary>
        /// Same prefix as the overload above with entry appended, for example "An exception
        /// occurred at My.App.Worker.Start. Disk full".
        /// </summary>
        public void WriteExceptionLogEntry(Type callerType, bool error, string entry, Exception ex, [CallerMemberName]string caller = "")
        {
            this.WriteExceptionLogEntry(error, "An exception occurred at " + callerType.FullName + "." + caller + ". " + entry, ex);
        }

        public void WriteInfoLogEntry(string entry)
        {
            this.LogInfo(entry);
        }

        public void WriteInfoLogEntry(Type callerType, string entry, [CallerMemberName]string caller = "")
        {
            this.WriteInfoLogEntry(callerType.FullName + "." + caller + ": " + entry);
        }

        /// <summary>
        /// FileInfo.CopyTo without an overwrite flag throws if path already exists; that and any
        /// other copy failure is logged and reported as false rather than thrown.
        /// </summary>
        public bool SaveAs(string path)
        {
            try
            {
                var currentLog = new FileInfo(this.LogFilePath);
                currentLog.CopyTo(path);
                return true;
            }
            catch (Exception exception)
            {
                this.LogException(true, "Error at method torneTec.SessionManager.Logging.LogItemServer.SaveAs.", exception);
            }

            return false;
        }

        public bool Save()
        {
            return false;
        }
        #endregion

        #region torneTec.SessionManagerInterfaces.ILogging

        /// <summary>
        /// The second ILogging interface forwards to the public members, so both interface views
        /// act on the same logger state.
        /// </summary>
        bool torneTec.SessionManagerInterfaces.ILogging.Enabled { get { return this.Enabled; } set { this.Enabled = value; } }

        IEnumerable<torneTec.SessionManagerInterfaces.ILogItem> torneTec.SessionManagerInterfaces.ILogging.LogItems { get { return new List<torneTec.SessionManagerInterfaces.ILogItem>(); } }

        string torneTec.SessionManagerInterfaces.ILogging.LogFilePath { get { return this.LogFilePath; } }

        bool torneTec.SessionManagerInterfaces.ILogging.Save() { return this.Save(); }

        bool torneTec.SessionManagerInterfaces.ILogging.SaveAs(string path) { return this.SaveAs(path); }

        void torneTec.SessionManagerInterfaces.ILogging.LogException(bool error, string message, Exception ex) { this.LogException(error, message, ex); }

        void torneTec.SessionManagerInterfaces.ILogging.LogInfo(string message) { this.LogInfo(message); }

        void torneTec.SessionManagerInterfaces.ILogging.LogError(string message) { this.LogError(message); }

        void torneTec.SessionManagerInterfaces.ILogging.LogUserResponse(string message, bool error, string userResponse) { this.LogUserResponse(message, error, userResponse); }

        #endregion
    }
}
