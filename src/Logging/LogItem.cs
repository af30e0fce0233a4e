/*
 * Holds one log entry's timestamp, message, user response, exception details and error flag. They
 * can be set only inside the assembly and are exposed read-only through explicit ILogItem members,
 * so code holding the interface cannot change an entry.
 */
namespace torneTec.SessionManager.Logging
{
    public class LogItem : Interfaces.ILogItem
    {
        internal string Timestamp { get; set; }
        internal string Message { get; set; }
        internal string UserResponse { get; set; }
        internal string ExceptionInfoAsXml { get; set; }
        internal bool Error { get; set; }

        bool Interfaces.ILogItem.Error { get { return this.Error; } }

        string Interfaces.ILogItem.ExceptionInfo { get { return this.ExceptionInfoAsXml; } }

        string Interfaces.ILogItem.Message { get { return this.Message; } }

        string Interfaces.ILogItem.Timestamp { get { return this.Timestamp; } }

        string Interfaces.ILogItem.UserResponse { get { return this.UserResponse; } }
    }
}
