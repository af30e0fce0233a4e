namespace torneTec.SessionManager.Services
{
    internal static class VersionHelper
    {
        /// <summary>
        /// Joins the four version parts with dots, for example "22.1.0.47". A negative part marks
        /// a version that was not given; the fallback text is returned then.
        /// </summary>
        internal static string CreateVersionString(int major, int minor, int maintenance, int build, string fallback = null)
        {
            if (major < 0 || minor < 0 || maintenance < 0 || build < 0)
            {
                return fallback ?? string.Empty;
            }

            return $"{major}.{minor}.{maintenance}.{build}";
        }
    }
}
