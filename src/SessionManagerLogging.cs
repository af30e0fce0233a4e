/*
 * Thin wrappers that forward error, info and exception entries to the shared
 * Logging.Logger.Instance. The overloads that take a callerType put the type's full name and the
 * calling member in front of the entry. The compiler fills in the calling member through
 * CallerMemberName when that argument is left out.
 */
using torneTec.SessionManager.Logging;
using System;
using System.Runtime.CompilerServices;

namespace torneTec.SessionManager
{
  internal static class SessionManagerLogging
  {
    internal static void WriteErrorLogEntry(string entry)
    {
      Logging.Logger.Instance.LogError(entry);
    }

    /// <summary>
    /// A call from method Load in type torneTec.SessionManager.Foo with entry "failed" logs
    /// "torneTec.SessionManager.Foo.Load: failed".
    /// </summary>
    internal static void WriteErrorLogEntry(Type callerType, string entry, [CallerMemberName] string caller = "")
    {
      Logging.Logger.Instance.LogError(callerType.FullName + "." + caller + ": " + entry);
    }

    internal static void WriteInfoLogEntry(string entry)
    {
      Logging.Logger.Instance.LogInfo(entry);
    }

    internal static void WriteInfoLogEntry(Type callerType, string entry, [CallerMemberName] string caller = "")
    {
      Logging.Logger.Instance.LogInfo(callerType.FullName + "." + caller + ": " + entry);
    }

    internal static void WriteExceptionLogEntry(bool isErrorLogEntry, string message, Exception ex)
    {
      Logging.Logger.Instance.LogException(isErrorLogEntry, message, ex);
    }

    internal static void WriteExceptionLogEntry(Type callerType, bool isErrorLogEntry, Exception ex, [CallerMemberName] string caller = "")
    {
      Logging.Logger.Instance.LogException(isErrorLogEntry, "An exception occurred at " + callerType.FullName + "." + caller + ".", ex);
    }

    /// <summary>
    /// The entry follows the fixed exception sentence after a space, giving text such as "An
    /// exception occurred at Type.Member. entry".
    /// </summary>
    internal static void WriteExceptionLogEntry(Type callerType, bool isErrorLogEntry, string entry, Exception ex, [CallerMemberName] string caller = "")
    {
      Logging.Logger.Instance.LogException(isErrorLogEntry, "An exception occurred at " + callerType.FullName + "." + caller + ". " + entry, ex);
    }

    internal static void OpenLogFile()
    {
      Logging.Logger.Instance.ShowLogFile();
    }
  }
}
