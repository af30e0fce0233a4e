using torneTec.SessionManager.Interfaces;

namespace torneTec.SessionManager
{
    /// <summary>
    /// Factory class for creating torneTec Session Managers that can manage and access torneTec installations.
    /// </summary>
    public static class SessionManagerFactory
    {
        /// <summary>
        /// Creates a default session manager.
        /// </summary>
        /// <returns>The created session manager.</returns>
        public static ISessionManager CreateInstance()
        {
            // Delegates to InstallationSetServer.CreateInstance with the argument false; this
            // factory keeps no instance of its own.
            return InstallationSetServer.CreateInstance(false);
        }
    }
}
