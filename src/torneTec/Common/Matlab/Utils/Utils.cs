using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace torneTec.Common.Matlab.Utils
{
    /// <summary>
    /// Turns off the WOW64 file system redirection of the current thread until disposed, so a
    /// 32-bit process sees the native system folders. Does nothing outside Windows and where
    /// Windows does not redirect.
    /// </summary>
    internal sealed class DisableWow64Redirect : IDisposable
    {
        private readonly IntPtr oldValue;
        private readonly bool isDisabled;

        internal DisableWow64Redirect()
        {
            if (OperatingSystem.IsWindows())
            {
                this.isDisabled = Wow64DisableWow64FsRedirection(out this.oldValue);
            }
        }

        public void Dispose()
        {
            if (this.isDisabled)
            {
                Wow64RevertWow64FsRedirection(this.oldValue);
            }
        }

        internal static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        internal static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(out IntPtr oldValue);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);
    }

    /// <summary>
    /// Reads the registry in the 64-bit view (wow6464 true) or the 32-bit view (false). A key or
    /// value that does not exist, and every call outside Windows, reads as empty.
    /// </summary>
    internal static class RegistryWow64
    {
        internal const RegistryHive HkeyLocalMachine = RegistryHive.LocalMachine;

        /// <summary>
        /// Gets the names of the subkeys of a key, or an empty list.
        /// </summary>
        internal static List<string> GetRegKeyList(RegistryHive hive, string keyPath, bool wow6464)
        {
            List<string> result = new List<string>();
            if (OperatingSystem.IsWindows())
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, wow6464 ? RegistryView.Registry64 : RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(keyPath))
                {
                    if (key != null)
                    {
                        result.AddRange(key.GetSubKeyNames());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a value of a key as a string, or null.
        /// </summary>
        internal static string GetRegKeyProperty(RegistryHive hive, string keyPath, string propertyName, bool wow6464)
        {
            if (OperatingSystem.IsWindows())
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, wow6464 ? RegistryView.Registry64 : RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(keyPath))
                {
                    return key?.GetValue(propertyName)?.ToString();
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Helpers for <see cref="DirectoryInfo"/>.
    /// </summary>
    internal static class DirectoryInfoEx
    {
        /// <summary>
        /// The full path without a trailing separator (a root keeps its own), so two spellings of
        /// one folder compare equal.
        /// </summary>
        internal static string NormalizedFullName(this DirectoryInfo directory)
        {
            return Path.TrimEndingDirectorySeparator(directory.FullName);
        }
    }
}
