using System;

namespace torneTec.SessionManager.Interfaces.Exceptions
{
    /// <summary>
    /// Thrown when the session manager refuses an operation or cannot read an installation.
    /// </summary>
    public class SessionManagerException : Exception
    {
        public SessionManagerException(string message)
            : base(message)
        {
        }
    }
}
