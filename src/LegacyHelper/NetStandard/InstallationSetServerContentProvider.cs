using System;
using System.Collections.Generic;
using Microsoft.Win32;
using torneTec.SessionManager.Interfaces;

namespace torneTec.SessionManager.LegacyHelper.NetStandard
{
    /// <summary>
    /// Reads the registered installations from the 32-bit view of the Windows registry.
    /// </summary>
    internal static class InstallationSetServerContentProvider
    {
        /// <summary>
        /// Adds the name of each subkey of the root node, with the installation root held in its
        /// value <paramref name="installationRootKeyName"/>, to <paramref name="installations"/>.
        /// With a root filter, only the installation at that root is added. A subkey that cannot be
        /// read is logged and skipped.
        /// </summary>
        internal static void ReadInstallationSetsFromRegistry(string installationInstancesRootNode, string installationRootKeyName, string installationSetRootDirectory, Dictionary<string, string> installations, ILogging logger)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey rootNode = baseKey.OpenSubKey(installationInstancesRootNode))
            {
                if (rootNode == null)
                {
                    logger.LogInfo($"The registry key '{installationInstancesRootNode}' does not exist. No installations are registered.");
                    return;
                }

                foreach (string keyName in rootNode.GetSubKeyNames())
                {
                    try
                    {
                        using (RegistryKey installationKey = rootNode.OpenSubKey(keyName))
                        {
                            string installationRoot = installationKey?.GetValue(installationRootKeyName) as string;
                            if (string.IsNullOrEmpty(installationRoot))
                            {
                                logger.LogError($"The registry key '{keyName}' has no value '{installationRootKeyName}' and will be ignored.");
                            }
                            else if (installationSetRootDirectory == null || installationSetRootDirectory.PathEquals(installationRoot))
                            {
                                installations.Add(keyName, installationRoot);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogException(true, $"Reading the registry key '{keyName}' failed. It will be ignored.", ex);
                    }
                }
            }
        }
    }
}
