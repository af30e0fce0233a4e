/*
 * Resolves the program-files, common-files and system folders, and opens registry keys, as a
 * 32-bit or a 64-bit process would see them, whatever the bitness of the running process. Each
 * class does the work in static members, and its explicit implementations of two same-named
 * interface sets simply forward to them. Whether a getter uses a special folder, an environment
 * variable or a registry view depends on the process and operating system bitness read from
 * EnvironmentInfo, the shared base. Where no 64-bit location can exist, on a 32-bit operating
 * system, the 64-bit class returns an empty string or null instead.
 */
namespace torneTec.SessionManager.Services
{
    using SessionManagerInterfaces.Services;
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// A class for accessing running environment as a 32-bit process.
    /// </summary>
    internal class EnvironmentAccess32 : EnvironmentInfo, IEnvironmentAccess32, Interfaces.Services.IEnvironmentAccess32
    {
        #region IEnvironmentAccess32 Members

        /// <summary>
        /// Both this interface and the one of the same name under Interfaces.Services are
        /// implemented explicitly, so each member is reached only through an interface reference,
        /// and all of them forward to the static members below.
        /// </summary>
        string IEnvironmentAccess32.CommonProgramFiles
        {
            get
            {
                return CommonProgramFiles;
            }
        }

        string IEnvironmentAccess32.ProgramFiles
        {
            get
            {
                return ProgramFiles;
            }
        }

        string IEnvironmentAccess32.System
        {
            get
            {
                return System;
            }
        }

        Microsoft.Win32.RegistryKey IEnvironmentAccess32.OpenRegistryKey(Microsoft.Win32.RegistryHive baseKey, string subKey)
        {
            return OpenRegistryKey(baseKey, subKey);
        }

        string Interfaces.Services.IEnvironmentAccess32.CommonProgramFiles
        {
            get
            {
                return CommonProgramFiles;
            }
        }

        string Interfaces.Services.IEnvironmentAccess32.ProgramFiles
        {
            get
            {
                return ProgramFiles;
            }
        }

        string Interfaces.Services.IEnvironmentAccess32.System
        {
            get
            {
                return System;
            }
        }

        Microsoft.Win32.RegistryKey Interfaces.Services.IEnvironmentAccess32.OpenRegistryKey(Microsoft.Win32.RegistryHive baseKey, string subKey)
        {
            return OpenRegistryKey(baseKey, subKey);
        }

        #endregion

        /// <summary>
        /// Gets the <c>CommonProgramFiles</c> folder for 32-bit process.
        /// </summary>
        internal static string CommonProgramFiles
        {
            get
            {
                // A 64-bit process gets the native folder from plain CommonProgramFiles, so it
                // needs the X86 variant to get the 32-bit folder; a 32-bit process already gets
                // the 32-bit folder from the plain value.
                return Environment.GetFolderPath(EnvironmentInfo.Is64BitProcess ? Environment.SpecialFolder.CommonProgramFilesX86 : Environment.SpecialFolder.CommonProgramFiles);
            }
        }

        /// <summary>
        /// Gets the <c>ProgramFiles</c> folder for 32-bit process.
        /// </summary>
        internal static string ProgramFiles
        {
            get
            {
                return Environment.GetFolderPath(EnvironmentInfo.Is64BitProcess ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);
            }
        }

        /// <summary>
        /// Gets the <c>System</c> folder for 32-bit process.
        /// </summary>
        internal static string System
        {
            get
            {
                // Unlike the two getters above, this one tests the operating system rather than
                // the process: on any 64-bit Windows the 32-bit system folder is the SystemX86
                // one, whichever bitness the caller has.
                return Environment.GetFolderPath(EnvironmentInfo.Is64BitOperatingSystem ? Environment.SpecialFolder.SystemX86 : Environment.SpecialFolder.System);
            }
        }

        /// <summary>
        /// Open a key in the 32-bit registry view.
        /// </summary>
        /// <param name="baseKey">Base key, such as <c>HKEY_LOCAL_MACHINE</c>.</param>
        /// <param name="subKey">Sub-key.</param>
        /// <returns>Registry key object of type <see cref="Microsoft.Win32.RegistryKey"/>.</returns>
        internal static Microsoft.Win32.RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey)
        {
            RegistryKey key;

            // Opening the base key with the Registry32 view makes the lookup ignore the caller's
            // bitness; only the base key is disposed, so the returned sub-key stays open, the
            // caller owns and must dispose it, and it is null when the sub-key does not exist.
            using (RegistryKey parent = RegistryKey.OpenBaseKey(baseKey, Microsoft.Win32.RegistryView.Registry32))
            {
                key = parent.OpenSubKey(subKey);
            }

            return key;
        }
    }

    /// <summary>
    /// A class for accessing running environment from a 64-bit process.
    /// </summary>
    internal class EnvironmentAccess64 : EnvironmentInfo, IEnvironmentAccess64, Interfaces.Services.IEnvironmentAccess64
    {
        #region IEnvironmentAccess64 Members

        /// <summary>
        /// Same forwarding pattern as in EnvironmentAccess32, here to the 64-bit static members.
        /// </summary>
        string IEnvironmentAccess64.CommonProgramFiles
        {
            get
            {
                return CommonProgramFiles;
            }
        }

        string IEnvironmentAccess64.ProgramFiles
        {
            get
            {
                return ProgramFiles;
            }
        }

        string IEnvironmentAccess64.System
        {
            get
            {
                return System;
            }
        }

        Microsoft.Win32.RegistryKey IEnvironmentAccess64.OpenRegistryKey(Microsoft.Win32.RegistryHive baseKey, string subKey)
        {
            return OpenRegistryKey(baseKey, subKey);
        }

        string Interfaces.Services.IEnvironmentAccess64.CommonProgramFiles
        {
            get
            {
                return CommonProgramFiles;
            }
        }

        string Interfaces.Services.IEnvironmentAccess64.ProgramFiles
        {
            get
            {
                return ProgramFiles;
            }
        }

        string Interfaces.Services.IEnvironmentAccess64.System
        {
            get
            {
                return System;
            }
        }

        Microsoft.Win32.RegistryKey Interfaces.Services.IEnvironmentAccess64.OpenRegistryKey(Microsoft.Win32.RegistryHive baseKey, string subKey)
        {
            return OpenRegistryKey(baseKey, subKey);
        }

        #endregion

        /// <summary>
        /// Gets the <c>CommonProgramFiles</c> folder for 64-bit process.
        /// </summary>
        internal static string CommonProgramFiles
        {
            get
            {
                // A 64-bit process reads the native folder directly; a 32-bit process on a 64-bit
                // system would get the x86 folder from GetFolderPath, so it expands
                // CommonProgramW6432 instead, which holds the native path.
                if (EnvironmentInfo.Is64BitProcess)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                }
                else
                {
                    if (EnvironmentInfo.Is64BitOperatingSystem)
                    {
                        return Environment.ExpandEnvironmentVariables("%CommonProgramW6432%");
                    }
                    else
                    {
                        // A 32-bit operating system has no 64-bit folder, so callers must handle
                        // an empty string rather than a path.
                        return String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <c>ProgramFiles</c> folder for 64-bit process.
        /// </summary>
        internal static string ProgramFiles
        {
            get
            {
                // Same three cases as CommonProgramFiles, using ProgramW6432 for a 32-bit process
                // on a 64-bit system.
                if (EnvironmentInfo.Is64BitProcess)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }
                else
                {
                    if (EnvironmentInfo.Is64BitOperatingSystem)
                    {
                        return Environment.ExpandEnvironmentVariables("%ProgramW6432%");
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <c>System</c> folder for 64-bit process.
        /// </summary>
        internal static string System
        {
            get
            {
                // Only the operating system bitness is tested here; a 32-bit process on a 64-bit
                // system also gets the plain System folder.
                if (EnvironmentInfo.Is64BitOperatingSystem)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.System);
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Open a key in the 64-bit registry, which is only applicable on 64-bit operating system. Otherwise, it returns <c>null</c>.
        /// </summary>
        /// <param name="baseKey">Base key, such as <c>HKEY_LOCAL_MACHINE</c>, etc.</param>
        /// <param name="subKey">Sub-key.</param>
        /// <returns>Registry key object of type <see cref="Microsoft.Win32.RegistryKey"/>.</returns>
        internal static Microsoft.Win32.RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey)
        {
            // Starts as null, so on a 32-bit operating system, where no 64-bit view exists, the
            // method returns null without touching the registry.
            RegistryKey key = null;

            if (EnvironmentInfo.Is64BitOperatingSystem)
            {
                using (RegistryKey parent = RegistryKey.OpenBaseKey(baseKey, Microsoft.Win32.RegistryView.Registry64))
                {
                    // The Registry64 base key is disposed at the end of the block, while the
                    // opened sub-key is handed to the caller, who must dispose it; OpenSubKey
                    // yields null when the path is missing.
                    key = parent.OpenSubKey(subKey);
                }
            }

            return key;
        }
    }
}
