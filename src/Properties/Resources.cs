/*
 * Exposes the embedded schemas and data files as strings. Each property opens this assembly's
 * manifest resource stream under the bare file name and reads it to the end on every access.
 * Nothing is cached, so a caller that needs a text several times should keep the returned string.
 */
using System.IO;

namespace torneTec.SessionManager.Properties
{
    /// <summary>
    /// The schemas and data files that ship with the assembly. Each is a file under
    /// Properties/Resources, embedded under its file name.
    /// </summary>
    internal static class Resources
    {
        internal static string InstallationSetInstance => Read("InstallationSetInstance.xsd");
        internal static string InstallationSetInstance_old => Read("InstallationSetInstance_old.xsd");
        internal static string AppExtensionSet => Read("AppExtensionSet.xsd");
        internal static string CustomInstallationSets => Read("CustomInstallationSets.xsd");
        internal static string MatlabIntegrationMetaData => Read("MatlabIntegrationMetaData.xsd");
        internal static string MatlabCompatibilityOverrides => Read("MatlabCompatibilityOverrides.xsd");
        internal static string InstallationsConfiguration => Read("InstallationsConfiguration.xsd");
        internal static string InstallationsConfiguration_v1 => Read("InstallationsConfiguration_v1.xsd");
        internal static string InstallationsConfiguration_v2 => Read("InstallationsConfiguration_v2.xsd");
        internal static string InstallationExtensionsSharedTypes => Read("InstallationExtensionsSharedTypes.xsd");
        internal static string BaseTypes => Read("BaseTypes.xsd");
        internal static string ExecutableWhiteList => Read("ExecutableWhiteList.xsd");
        internal static string ExecutableList => Read("ExecutableList.xml");
        internal static string InternalExecutableWhiteList => Read("InternalExecutableWhiteList.xml");
        internal static string InstallationSetKindInfo => Read("InstallationSetKindInfo.xml");
        internal static string Alias => Read("Alias.ini");
        internal static string XmlSigningPublicKey => Read("XmlSigningPublicKey.xml");

        /// <summary>
        /// The name must match the embedded resource name exactly; for an unknown name
        /// GetManifestResourceStream returns null and the StreamReader constructor then throws
        /// ArgumentNullException.
        /// </summary>
        private static string Read(string fileName)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(fileName))
            using (StreamReader reader = new StreamReader(stream))
            {
                // Decodes as UTF-8 unless the file starts with a byte order mark of another
                // encoding.
                return reader.ReadToEnd();
            }
        }
    }
}
