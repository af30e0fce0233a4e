/*
 * Checks logging. The default logger is NLog-backed and writes entries in a fixed LogItem line
 * format into a per-process file. Archive decryption sends one thread's entries to a separate
 * file. When NLog cannot be loaded, Logger falls back to LogItemServer and logs why. LogItemServer
 * takes a numbered file name when another thread holds the plain one, and it trims an oversized
 * file to its newest entries. EntryStart is the shared regex for the head of one entry; each
 * assertion substitutes the type and sometimes the thread id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Logging;
using Xunit;

namespace torneTec.SessionManager.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// The attributes are separated by tabs. The doubled braces in the interpolated string
        /// become the {4} quantifier, and ProcID is fixed to this process. The pattern ends at the
        /// opening quote of the message, so each assertion appends its own message text.
        /// </summary>
        private static readonly string EntryStart = $"<LogItem> Type=\"(Info|Error)\"\tDate=\"\\d{{4}}-\\d\\d-\\d\\d\"\tTime=\"\\d\\d:\\d\\d:\\d\\d\"\tProcID=\"{Environment.ProcessId}\"\tThreadID=\"\\d+\"\tMessage=\"";

        [Fact]
        public void DiscoveryWritesTheStartTheFoundSetAndTheErrorWithItsExceptionIntoTheLogFile()
        {
            string found = TestInstallations.Copy("SetA");
            string invalid = TestInstallations.Copy("SetB", xml => xml.Replace(" OperatingSystem=\"Linux\"", string.Empty));
            SessionManagerFactory.CreateInstance().RestrictedInitialize(found);
            // A separate manager reads the invalid copy, so one log file receives both the found
            // set and the error.
            SessionManagerFactory.CreateInstance().RestrictedInitialize(invalid);

            Logging.Logger logger = Logging.Logger.Instance;
            Assert.IsType<NLogLogger>(logger);
            // The log file path starts with the log folder, then
            // "torneTec_InstallationManagerLog_", the process name and an underscore.
            Assert.StartsWith(Path.Combine(LogItemServer.InstallationManagerLogFileFolder.FullName, "torneTec_InstallationManagerLog_" + Process.GetCurrentProcess().ProcessName + "_"), logger.LogFilePath);
            string log = File.ReadAllText(logger.LogFilePath);
            // The unescaped dots in "..ctor" are regex wildcards, which also match the literal
            // dots.
            Assert.Matches(EntryStart.Replace("(Info|Error)", "Info") + "torneTec.SessionManager.Logging.NLogLogger..ctor: Start.\" </LogItem>", log);
            string foundEntry = EntryStart.Replace("(Info|Error)", "Info") + $"[^\"\n]*Found torneTec installation directory: '{Regex.Escape(found)}'.\" </LogItem>";
            Assert.Matches(foundEntry, log);
            // The error message is followed by a line break and the full type name of
            // SessionManagerException, so the exception text follows its entry.
            Assert.Matches(EntryStart.Replace("(Info|Error)", "Error") + $"An error occurred at method [^\"\n]*{Regex.Escape(invalid)}\"\r?\n{typeof(SessionManagerException).FullName}: ", log);

            string copy = Path.Combine(Path.GetDirectoryName(found), "saved.txt");
            Assert.True(logger.SaveAs(copy));
            Assert.Matches(foundEntry, File.ReadAllText(copy));
            // A second SaveAs to the path that now exists returns false.
            Assert.False(logger.SaveAs(copy));
        }

        [Fact]
        public void ArchiveDecryptionSendsTheEntriesOfItsThreadToItsOwnLogFile()
        {
            ISessionManager manager = SessionManagerFactory.CreateInstance();
            manager.RestrictedInitialize(TestInstallations.Copy("SetA"));
            InstallationSet set = (InstallationSet)Assert.Single(manager.InstallationSets);
            string logFile = Logging.Logger.Instance.LogFilePath;
            // The thread's log file sits in the main log's folder, named by
            // DetermineDecryptionLogFileName plus ".txt". It is deleted first so that only this
            // run's entries are read.
            string customLogFile = Path.Combine(Path.GetDirectoryName(logFile), set.DetermineDecryptionLogFileName() + ".txt");
            File.Delete(customLogFile);

            int threadId = 0;
            bool decrypted = true;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The thread stays parked: the custom file stays bound to its id, which another
                // thread of this process would otherwise reuse.
                new Thread(() =>
                {
                    threadId = Environment.CurrentManagedThreadId;
                    // In this setup the decryption fails and logs its exception from this thread,
                    // whose id is recorded just above.
                    decrypted = set.PerformArchiveDecryption(false, null, out _, out _, out _, out _, false);
                    done.Set();
                    Thread.Sleep(Timeout.Infinite);
                }) { IsBackground = true }.Start();
                done.Wait();
            }

            Assert.False(decrypted);
            // Replacing the ThreadID pattern with the exact id makes the entry match only when it
            // was written by that thread.
            string ownEntry = EntryStart.Replace("(Info|Error)", "Error").Replace("\\d+", threadId.ToString()) + "An exception occurred at torneTec.SessionManager.InstallationSet.InitializeDecryptionApi.\"\r?\n" + typeof(SessionManagerException).FullName;
            Assert.Matches(ownEntry, File.ReadAllText(customLogFile));
            string log = File.ReadAllText(logFile);
            Assert.Contains($"Requesting logger to write log messages of current thread to file '{set.DetermineDecryptionLogFileName()}'.txt.", log);
            // The main log records the request to redirect but not the redirected entry itself.
            Assert.DoesNotMatch(ownEntry, log);
        }

        [Fact]
        public void WithoutNLogTheLoggerFallsBackToLogItemServerAndLogsWhy()
        {
            // Loads a second copy of the library into WithoutNLog, where loading NLog fails.
            Assembly library = new WithoutNLog().LoadFromAssemblyPath(typeof(Logging.Logger).Assembly.Location);
            PropertyInfo instance = library.GetType(typeof(Logging.Logger).FullName).GetProperty(nameof(Logging.Logger.Instance));
            // On a thread of its own (LongRunning), so that it does not share the name the test
            // thread may hold.
            object logger = Task.Factory.StartNew(() => instance.GetValue(null), TaskCreationOptions.LongRunning).Result;

            // Types are compared by full name, because the copy in the other load context has
            // distinct Type objects from the test's own.
            Assert.Equal(typeof(LogItemServer).FullName, logger.GetType().FullName);
            // Reflection is needed because the logger from the other context cannot be cast to
            // this assembly's Logger type.
            string log = File.ReadAllText((string)logger.GetType().GetProperty(nameof(Logging.Logger.LogFilePath)).GetValue(logger));
            Assert.Matches(EntryStart.Replace("(Info|Error)", "Error") + "An error occurred at method torneTec.SessionManager.Logging.Logger.CreateLogger\"\r?\nSystem.IO.FileNotFoundException: ", log);
            // The unchanged EntryStart accepts either entry type, so only the message is pinned.
            Assert.Matches(EntryStart + Regex.Escape($"Method torneTec.SessionManager.Logging.Logger.CreateLogger: Created logger instance of type {typeof(LogItemServer).FullName}."), log);
        }

        [Fact]
        public void ASecondLogItemServerTakesTheNextNameAndAFileOverTheCapKeepsItsNewestEntries()
        {
            LogItemServer first = null, again = null, second = null;
            using (SemaphoreSlim created = new SemaphoreSlim(0))
            using (ManualResetEventSlim release = new ManualResetEventSlim())
            {
                // The named mutex is re-entrant for the thread that holds it, so the second logger
                // is created on another thread while the first one's thread still holds its name.
                Thread holder = new Thread(() =>
                {
                    first = new LogItemServer();
                    again = new LogItemServer();
                    created.Release();
                    release.Wait();
                });
                holder.Start();
                created.Wait();
                Thread other = new Thread(() => second = new LogItemServer());
                other.Start();
                other.Join();
                release.Set();
                holder.Join();
            }

            // Two loggers created on the holding thread share one path; the one created on the
            // other thread gets a new path.
            Assert.Equal(first.LogFilePath, again.LogFilePath);
            Assert.NotEqual(first.LogFilePath, second.LogFilePath);
            // The second name adds the user name and a number before ".txt".
            Assert.Matches("^" + Regex.Escape(Path.Combine(LogItemServer.InstallationManagerLogFileFolder.FullName, "torneTec_InstallationManagerLog_" + Process.GetCurrentProcess().ProcessName + "_" + Environment.UserName + "_")) + "\\d+\\.txt$", second.LogFilePath);

            // Writes 1200 entries of about 1.7 KB each, which puts the file over MaxLogFileSize
            // before the next write.
            File.WriteAllText(second.LogFilePath, string.Concat(Enumerable.Range(1, 1200).Select(i => $"\n<LogItem> Type=\"Info\"\tMessage=\"entry {i}:{new string('x', 1700)}\" </LogItem>")));
            Assert.True(new FileInfo(second.LogFilePath).Length > LogItemServer.MaxLogFileSize);
            // Writing one more entry makes the logger trim the oversized file.
            second.LogInfo("newest");
            string trimmed = File.ReadAllText(second.LogFilePath);
            // The file is deleted before the assertions run, so it is not left behind when one of
            // them fails.
            File.Delete(second.LogFilePath);
            Assert.StartsWith("<LogFileInfo>", trimmed);
            // 501 entries remain: the 500 newest old ones (701 to 1200) plus "newest", below a
            // LogFileInfo header.
            Assert.Equal(501, Regex.Matches(trimmed, "</LogItem>").Count);
            // Only "newest" matches the \w+ message pattern, because the old messages contain a
            // colon and x's.
            Assert.Equal(("entry 701:", "newest"), (Regex.Match(trimmed, "entry \\d+:").Value, Regex.Matches(trimmed, "Message=\"(\\w+)\"").Last().Groups[1].Value));
        }

        /// <summary>
        /// Loads a second copy of the library that cannot load NLog.
        /// </summary>
        private class WithoutNLog : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName assemblyName)
            {
                // Any other assembly name returns null, which leaves its resolution to the default
                // load context.
                return assemblyName.Name == "NLog" ? throw new FileNotFoundException("NLog cannot be loaded.", assemblyName.Name) : null;
            }
        }
    }
}
