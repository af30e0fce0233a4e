namespace torneTec.SessionManager.Services
{
    using System;

    using SessionManagerInterfaces.Services;

    /// <summary>
    /// Provides access to basic environment like path to <code>CommonProgramFiles</code> folder, which is usually <code>C:\Program Files\Common Files</code> on 32-bit OS.
    /// </summary>
    internal class EnvironmentInfo : IEnvironmentInfo, Interfaces.Services.IEnvironmentInfo
    {
        /// <summary>
        /// Gets the <code>CommonApplicationData</code> folder.
        /// </summary>
        internal static string CommonApplicationData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }

        /// <summary>
        /// Gets the <code>LocalApplicationData</code> folder.
        /// </summary>
        internal static string LocalApplicationData
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current operating system is 64-bit.
        /// </summary>
        /// <returns> <code>true</code> if the operating system is 64-bit; otherwise, <code>false</code>.</returns>
        internal static Boolean Is64BitOperatingSystem
        {
            get
            {
                // The static properties and the interface members below read the same framework
                // values, so both always agree.
                return Environment.Is64BitOperatingSystem;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current process is a 64-bit process.
        /// </summary>
        /// <returns>
        /// <code>true</code> if the process is 64-bit; otherwise, <code>false</code>. 
        /// </returns>
        internal static Boolean Is64BitProcess
        {
            get
            {
                return Environment.Is64BitProcess;
            }
        }

        #region IEnvironmentInfo Members

        /// <summary>
        /// Interface form of the static property for callers that only hold IEnvironmentInfo.
        /// </summary>
        bool IEnvironmentInfo.Is64BitOperatingSystem
        {
            get
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        bool IEnvironmentInfo.Is64BitProcess
        {
            get
            {
                return Environment.Is64BitProcess;
            }
        }

        bool Interfaces.Services.IEnvironmentInfo.Is64BitOperatingSystem
        {
            get
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        bool Interfaces.Services.IEnvironmentInfo.Is64BitProcess
        {
            get
            {
                return Environment.Is64BitProcess;
            }
        }

        #endregion
    }
}
