using torneTec.SessionManager.Services;
using torneTec.SessionManager.Logging;
using System;
using System.IO;
using System.Xml.Linq;

namespace torneTec.SessionManager.ContentProvider
{
    internal static class MatlabIntegrationContentProvider
    {
        // must be equal with names in file *.metadata.xml
        // must be defined here because we accept '%CommonProgramFiles(x86)%' as macro within the matlab xmlFile files
        private const string CommonProgramFilesMacro = "%CommonProgramFiles%";
        private const string CommonProgramFilesMacroX86 = "%CommonProgramFiles(x86)%";

        private static void AssembleInformation(InstallationSet installationSet, DirectoryInfo folder)
        {
            // Only files directly in the folder are searched, not subfolders.
            foreach (FileInfo fi in folder.GetFiles("*.xml"))
            {
                string file = fi.FullName;
                SessionManagerLogging.WriteInfoLogEntry(
                    $"Method torneTec.SessionManager.ContentProvider.{nameof(MatlabIntegrationContentProvider)}: Found file which may contain Matlab config paths: '{file}'.");
                try
                {
                    if (IsValidMatlabIntegrationMetaDataFile(file))
                    {
                        XElement xmlRootElement = XElement.Load(file);
                        Version version = new Version(xmlRootElement.Attribute("Version").Value);
                        if (version == new Version(1, 0, 0, 0))
                        {
                            // A false result is only logged. Paths already added from this file's
                            // valid entries stay in the installation set, even though the message
                            // says the file is omitted.
                            if (!EvalMatlabIntegrationMetaData(installationSet, xmlRootElement))
                            {
                                SessionManagerLogging.WriteErrorLogEntry(
                                    $"An error occurred at method torneTec.SessionManager.ContentProvider.{nameof(MatlabIntegrationContentProvider)}: The file will be omitted: {file}");
                            }
                        }
                        else
                        {
                            SessionManagerLogging.WriteErrorLogEntry(
                                $"An error occurred at method torneTec.SessionManager.ContentProvider.{nameof(MatlabIntegrationContentProvider)}: The file will be omitted because the file version is not valid: {file}");
                        }
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(
                            $"An error occurred at method torneTec.SessionManager.ContentProvider.{nameof(MatlabIntegrationContentProvider)}: The file will be omitted because it is not valid: {file}");
                    }
                }
                catch (Exception ex)
                {
                    // This catch is per file, so an unreadable file or a missing Version attribute
                    // skips only that file.
                    SessionManagerLogging.WriteExceptionLogEntry(true,
                    $"An error occurred at method torneTec.SessionManager.ContentProvider.{nameof(MatlabIntegrationContentProvider)} while processing file {file}",
                        ex);
                }
            }
        }

        private static bool EvalMatlabIntegrationMetaData(InstallationSet installationSet, XElement xmlFile)
        {
            bool retValue = true;
            // A file without MatlabConfigPaths adds nothing and still counts as a success.
            XElement matlabConfigPathsElement = xmlFile.Element("MatlabConfigPaths");
            if (matlabConfigPathsElement != null)
            {
                foreach (var matlabConfigPathElement in matlabConfigPathsElement.Elements("MatlabConfigPath"))
                {
                    string matlabConfigPath = matlabConfigPathElement.Attribute("Path").Value;
                    string platform = matlabConfigPathElement.Attribute("Platform").Value;
                    // An empty path or platform marks the whole file as failed, but the loop goes
                    // on and the later entries are still added.
                    if ((!string.IsNullOrEmpty(matlabConfigPath)) && (!string.IsNullOrEmpty(platform)))
                    {
                        // The two macros do not overlap: "%CommonProgramFiles(x86)%" has "(" where
                        // the plain macro has "%", so it is not matched here. For example,
                        // "%CommonProgramFiles%\X\cfg" on a 64-bit OS becomes the 64-bit Common
                        // Program Files folder followed by "\X\cfg".
                        if (matlabConfigPath.Contains(CommonProgramFilesMacro))
                        {
                            string commonProgramFiles =
                               EnvironmentInfo.Is64BitOperatingSystem
                                   ? EnvironmentAccess64.CommonProgramFiles
                                   : EnvironmentAccess32.CommonProgramFiles;
                            matlabConfigPath = matlabConfigPath.Replace(CommonProgramFilesMacro, commonProgramFiles);
                        }

                        // Always resolved through the 32-bit environment access, whatever the OS
                        // bitness.
                        if (matlabConfigPath.Contains(CommonProgramFilesMacroX86))
                        {
                            string commonProgramFiles = EnvironmentAccess32.CommonProgramFiles;
                            matlabConfigPath = matlabConfigPath.Replace(CommonProgramFilesMacroX86, commonProgramFiles);
                        }

                        // The match is case-sensitive, so "x64" falls to the default case. An
                        // unknown platform is only logged and does not make the file fail.
                        switch (platform)
                        {
                            case "X86":
                                installationSet.AddMetaDataMlConfigPathX86(matlabConfigPath);
                                break;
                            case "X64":
                                installationSet.AddMetaDataMlConfigPathX64(matlabConfigPath);
                                break;
                            default:
                                SessionManagerLogging.WriteErrorLogEntry(
                                    $"Omitting MatlabConfigPath: {matlabConfigPath} for unknown platform: {platform}. InstallationSet: {installationSet.RootDirectory}");
                                break;
                        }
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(
                            $"Found MatlabConfigPath which is empty. Omitting entry for installationset: {installationSet.RootDirectory}.");
                        retValue = false;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Validates an matlab integration xmlFile file.
        /// </summary>
        /// <param name="matlabIntegrationFile">The full file path</param>
        /// <returns>True if no error occurs during validation</returns>
        private static bool IsValidMatlabIntegrationMetaDataFile(string matlabIntegrationFile)
        {
            bool retVal = true;
            // Null or empty input gives false without logging.
            if (string.IsNullOrEmpty(matlabIntegrationFile))
            {
                retVal = false;
            }
            else
            {
                try
                {
                    string xmlSchema = Properties.Resources.MatlabIntegrationMetaData;
                    if (File.Exists(matlabIntegrationFile))
                    {
                        string xml;
                        using (StreamReader sr = File.OpenText(matlabIntegrationFile))
                        {
                            xml = sr.ReadToEnd();
                        }

                        // The file is validated against the embedded schema before
                        // AssembleInformation loads it, so later attribute reads rely on the
                        // schema's rules.
                        XMLValidator xmlValidator = new XMLValidator(xml, xmlSchema);
                        if (xmlValidator.HasErrors)
                        {
                            retVal = false;
                            SessionManagerLogging.WriteErrorLogEntry($"Validation of MatlabIntegrationMetaData failed. {xmlValidator.GetErrorText(matlabIntegrationFile)}");
                        }
                    }
                    else
                    {
                        retVal = false;
                        SessionManagerLogging.WriteErrorLogEntry($"Validation of MatlabIntegrationMetaData failed. The file '{matlabIntegrationFile}' does not exist.");
                    }

                }
                catch (Exception ex)
                {
                    // Exceptions, for example from reading the file, are logged and reported as
                    // invalid instead of propagating.
                    retVal = false;
                    SessionManagerLogging.WriteExceptionLogEntry(true, $"Validation of MatlabIntegrationMetaData failed with exception.", ex);
                }
            }
            return retVal;
        }

        internal static void AddMatlabIntegrationFromFile(InstallationSet installationSet)
        {
            // Null input is logged and ignored rather than thrown.
            if (installationSet == null)
            {
                SessionManagerLogging.WriteErrorLogEntry(
                    $"An error occurred at method torneTec.SessionManager.ContentProvider.MatlabIntegrationContentProvider.AddMatlabIntegrationFromFile: The parameter 'installationSet' must not be null. The method does nothing.");
                return;
            }

            try
            {
                DirectoryInfo matlabIntegrationPath =
                    new DirectoryInfo(Path.Combine(installationSet.RootDirectory,
                        Constants.RelativeMatlabIntegrationPath));
                // A missing folder is not logged; the installation simply gets no Matlab
                // integration paths from files.
                if (matlabIntegrationPath.Exists)
                {
                    AssembleInformation(installationSet, matlabIntegrationPath);
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "An error occurred at method torneTec.SessionManager.ContentProvider.MatlabIntegrationContentProvider.AddMatlabIntegrationFromFile.",
                    e);
            }
        }
    }
}
