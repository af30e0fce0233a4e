/*
 * Checks and changes COM local-server registrations in the Windows registry, in both the 32-bit
 * and the 64-bit registry view. A ProgID is resolved to its CLSID, and the LocalServer32 path
 * stored for it is compared with an expected executable path after both are expanded to long file
 * names. Registration starts the server with /regserver and waits; unregistration deletes the
 * ProgID key tree. Errors are logged and turned into false or a no-op, and the
 * torneTec.SessionManagerInterfaces members behave like their counterparts.
 */
using torneTec.SessionManager.Interfaces.Services;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace torneTec.SessionManager.Services
{
    internal class ComRegistration : IComRegistration, torneTec.SessionManagerInterfaces.Services.IComRegistration, IComRegistration64, torneTec.SessionManagerInterfaces.Services.IComRegistration64
    {
        /// <summary>
        /// Win32 call that expands 8.3 short names in a path; it returns the required buffer size
        /// in characters when the buffer is too small, and 0 on failure, for example when the path
        /// does not exist.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetLongPathName(
            [MarshalAs(UnmanagedType.LPWStr)]
            string path,
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder longPath,
            int longPathLength);

        /// <summary>
        /// Returns the long form of a path, or an empty string for null input or when the
        /// conversion fails.
        /// </summary>
        private string ToLongPath(string shortPath)
        {
            string longPath = string.Empty;

            if (shortPath != null)
            {
                // Surrounding double quotes are removed because the Win32 call needs a bare path.
                string shortName = shortPath.Trim('"');
                StringBuilder sb = new StringBuilder(1024);

                int result = GetLongPathName(shortName, sb, sb.Capacity);

                // When the buffer is too small, the return value is the size needed including the
                // terminating null. Example: a 1500-character long path returns 1501, the capacity
                // grows to 1501 and the call is repeated.
                if (result > sb.Capacity)
                {
                    sb.Capacity = result;
                    result = GetLongPathName(shortName, sb, sb.Capacity);
                }

                // Zero means failure; the buffer is read only on success.
                if (result > 0)
                {
                    longPath = sb.ToString();
                }
            }

            return longPath;
        }

        /// <summary>
        /// Reads the default value of CLSID\{clsid}\LocalServer32 and compares it with the expected
        /// server path, in long form and case-insensitively. Any missing key, or an expected server
        /// file that does not exist, gives false.
        /// </summary>
        private bool IsServerRegistered(string automationServerPath, RegistryKey clsidRootKey, string clsidString)
        {
            bool result = false;

            if (clsidRootKey != null)
            {
                using (RegistryKey clsidKey = clsidRootKey.OpenSubKey(clsidString))
                {
                    if (clsidKey != null)
                    {
                        using (RegistryKey localserverKey = clsidKey.OpenSubKey("LocalServer32"))
                        {
                            if (localserverKey != null)
                            {
                                // A missing or non-string default value becomes null, which
                                // ToLongPath turns into an empty string.
                                string csserverPath = localserverKey.GetValue(null) as string;
                                string longServerPath = ToLongPath(automationServerPath);
                                // Requiring a non-empty expected path stops two failed conversions
                                // from matching: if both files are missing, both become empty
                                // strings and would otherwise compare equal.
                                if (longServerPath.Length > 0 && 0 == string.Compare(ToLongPath(csserverPath), longServerPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lets the executable register itself by starting it with /regserver, blocking until it
        /// exits; a missing file is skipped silently and start failures are logged.
        /// </summary>
        private void RegisterComServer(string server)
        {
            try
            {
                if (File.Exists(server))
                {
                    using Process proc = Process.Start(server, "/regserver");
                    if (proc != null)
                    {
                        proc.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred at method torneTec.SessionManager.Services.ComRegistration.RegisterComServer.", ex);
            }
        }

        /// <summary>
        /// Deletes HKEY_CLASSES_ROOT\progid with all subkeys through Registry.ClassesRoot, whose
        /// view follows the bitness of the running process. A missing key makes DeleteSubKeyTree
        /// throw, which is logged.
        /// </summary>
        private void UnregisterProgID(string progid)
        {
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(progid);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(false, "An error occurred at method torneTec.SessionManager.Services.ComRegistration.UnregisterProgID.", ex);
            }
        }


        bool IComRegistration.IsAutomationServerActive(string progId, string automationServerPath)
        {
            bool result = false;
            try
            {
                // Opens HKEY_CLASSES_ROOT explicitly in the 32-bit view, independent of this
                // process's bitness.
                using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32))
                {
                    // The default value of the ProgID's CLSID subkey names the class; an absent
                    // key or empty value leaves the result false.
                    using (RegistryKey clsidProgidKey = rootKey.OpenSubKey(progId + "\\CLSID"))
                    {
                        if (clsidProgidKey != null)
                        {
                            string clsidString = clsidProgidKey.GetValue(null) as string;
                            if (!string.IsNullOrEmpty(clsidString))
                            {
                                // The CLSID root is opened in the same view, so the ProgID and its
                                // class are resolved consistently.
                                using (RegistryKey clsidRootKey = rootKey.OpenSubKey("CLSID"))
                                {
                                    result = IsServerRegistered(automationServerPath, clsidRootKey, clsidString);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred at method torneTec.SessionManager.Services.ComRegistration.IComRegistration.IsAutomationServerActive.", ex);
            }

            return result;
        }

        void IComRegistration.RegisterComServer(string server)
        {
            RegisterComServer(server);
        }

        void IComRegistration.UnregisterProgID(string progid)
        {
            UnregisterProgID(progid);
        }

        bool torneTec.SessionManagerInterfaces.Services.IComRegistration.IsAutomationServerActive(string progId, string myAutomationServerPath)
        {
            return ((IComRegistration)this).IsAutomationServerActive(progId, myAutomationServerPath);
        }


        void torneTec.SessionManagerInterfaces.Services.IComRegistration.UnregisterProgID(string progid)
        {
            UnregisterProgID(progid);
        }


        void torneTec.SessionManagerInterfaces.Services.IComRegistration.RegisterComServer(string server)
        {
            RegisterComServer(server);
        }


        bool IComRegistration64.IsAutomationServerActive(string progId, string automationServerPath)
        {
            bool result = false;
            try
            {
                // Same lookup as the 32-bit variant, but in the 64-bit view; on a 32-bit OS a
                // request for the 64-bit view yields the 32-bit view.
                using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64))
                {
                    using (RegistryKey clsidProgidKey = rootKey.OpenSubKey(progId + "\\CLSID"))
                    {
                        if (clsidProgidKey != null)
                        {
                            string clsidString = clsidProgidKey.GetValue(null) as string;
                            if (!string.IsNullOrEmpty(clsidString))
                            {
                                using (RegistryKey clsidRootKey = rootKey.OpenSubKey("CLSID"))
                                {
                                    result = IsServerRegistered(automationServerPath, clsidRootKey, clsidString);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred at method torneTec.SessionManager.Services.ComRegistration.IComRegistration64.IsAutomationServerActive.", ex);
            }

            return result;
        }


        void IComRegistration64.RegisterComServer(string server)
        {
            // On a 32-bit OS the 64-bit registration request does nothing.
            if (Environment.Is64BitOperatingSystem)
            {
                RegisterComServer(server);
            }
        }

        void IComRegistration64.UnregisterProgID(string progid)
        {
            // On a 32-bit OS the 64-bit unregistration request does nothing.
            if (Environment.Is64BitOperatingSystem)
            {
                UnregisterProgID(progid);
            }
        }


        bool torneTec.SessionManagerInterfaces.Services.IComRegistration64.IsAutomationServerActive(string progId, string myAutomationServerPath)
        {
            return ((IComRegistration64)this).IsAutomationServerActive(progId, myAutomationServerPath);
        }


        /// <summary>
        /// Goes through the explicit IComRegistration64 member, so its OS bitness check applies
        /// here too.
        /// </summary>
        void torneTec.SessionManagerInterfaces.Services.IComRegistration64.UnregisterProgID(string progId)
        {
            ((IComRegistration64)this).UnregisterProgID(progId);
        }


        void torneTec.SessionManagerInterfaces.Services.IComRegistration64.RegisterComServer(string server)
        {
            ((IComRegistration64)this).RegisterComServer(server);
        }
    }
}
