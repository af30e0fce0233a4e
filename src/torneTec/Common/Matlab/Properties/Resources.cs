/*
 * Holds fixed English texts as expression-bodied properties, so each access returns the literal
 * and nothing is read from resource files. The texts fall into three groups: the marker and rehash
 * lines of the block in matlabrc.m, and the element and attribute names of MatlabIntegration.xml.
 * The third group is messages, several of them composite format strings with a {0} placeholder.
 */
namespace torneTec.Common.Matlab.Properties
{
    /// <summary>
    /// The texts of the MATLAB services: the block written into matlabrc.m, the names used in
    /// MatlabIntegration.xml and the error messages.
    /// </summary>
    internal static class Resources
    {
        // matlabrc.m. The begin line must not be part of the end line: the reader tests the begin
        // line first.
        internal static string InstallServiceDspacercBegin => "% ---- torneTec MATLAB hook: start of block ----";
        /// <summary>
        /// Begin and end markers share the same text up to the last words, so a reader has to
        /// compare past the shared prefix to tell them apart.
        /// </summary>
        internal static string InstallServiceDspacercEnd => "% ---- torneTec MATLAB hook: end of block ----";
        /// <summary>
        /// Two lines joined by Environment.NewLine, so the line break follows the running platform;
        /// the first is a MATLAB comment, the second runs rehash toolboxcache.
        /// </summary>
        internal static string InstallServiceDspacercRehashCode => "% Refresh the cached toolbox paths so that files added since the last start are found." + System.Environment.NewLine + "rehash toolboxcache;";

        // MatlabIntegration.xml
        internal static string NodeTypeElement => "element";
        /// <summary>
        /// These are the names in the XML file, so changing one changes the file format that
        /// existing files were written in.
        /// </summary>
        internal static string NodeMatlabIntegrationInfo => "MatlabIntegrationInfo";
        internal static string NodeUserDefinedMatlabInstallation => "UserDefinedMatlabInstallation";
        internal static string NodeMatlabIntegrationItem => "MatlabIntegrationItem";
        internal static string AttributeInstallationSetRoot => "InstallationSetRoot";
        internal static string AttributeMatlabRoot => "MatlabRoot";
        internal static string AttributeIsPreferredMatlab => "IsPreferredMatlab";

        // Messages
        internal static string InstallServiceHookAlreadyInstalledInMatlabrc => "The torneTec hook is already installed in matlabrc.m.";
        internal static string ErrorInvalidVersionString => "The version string is not a valid MATLAB version such as 9.3 or 9.3.0.";
        /// <summary>
        /// {0} is a composite format placeholder, filled by string.Format; shown without
        /// formatting, the braces appear as they are.
        /// </summary>
        internal static string ErrorMissingFile => "The file '{0}' is missing.";
        internal static string ErrorMatlabExeNotFound => "No matlab.exe was found in the MATLAB installation '{0}'.";
        internal static string ErrorFileNotFound => "The file '{0}' was not found.";
        internal static string ErrorDspacercSourceFileMissing => "The torneTec hook file to copy into MATLAB is missing.";
        /// <summary>
        /// The escaped backslash yields toolbox\local in the text; {0} follows the colon.
        /// </summary>
        internal static string ErrorWriteAccessDeniedToMatlabFolder => "Cannot write to the MATLAB folder toolbox\\local: {0}";
        internal static string ErrorWriteAccessDeniedToFile => "Cannot write to the file '{0}'.";
        internal static string ErrorFolderCommonProgramFilesCouldNotBeDetermined => "The Common Files folder could not be determined";
        internal static string ErrorReadMatlabVersionStringsFileNotFound => "Cannot read the MATLAB version: the file '{0}' was not found.";
        /// <summary>
        /// {0} takes the unreadable line itself, not a file name as in the message before.
        /// </summary>
        internal static string ErrorReadMatlabVersionStringsUnknownMATLABVersionStringFormat => "Cannot read the MATLAB version from the line '{0}'.";
        internal static string ErrorUnexpectedExceptionInInitialize => "An unexpected error occurred while reading the MATLAB integrations.";
        internal static string ErrorReadOnlyFlagClearException => "The read-only flag of the MATLAB integration file could not be cleared.";
        internal static string ErrorXmlFileAccessException => "The MATLAB integration file cannot be written.";
        internal static string ErrorAddingAccessRightsException => "Access rights could not be added to the MATLAB integration folder.";
        internal static string ErrorCreatingEmptySerializationFileException => "The folder of the MATLAB integration file could not be created.";
        internal static string ErrorSaveChangesException => "The MATLAB integration file could not be saved.";
        /// <summary>
        /// This and the next text name the two ways of misusing IMatlabIntegrationInfo: a member
        /// used before any initialize call, and writing without requested or granted write access.
        /// </summary>
        internal static string ErrorInitializeCallMissing => "The MATLAB integrations have not been read yet. Call an initialize method first.";
        internal static string ErrorWriteAccessNotRequestedOrDenied => "Write access to the MATLAB integrations was not requested or was denied.";
    }
}
