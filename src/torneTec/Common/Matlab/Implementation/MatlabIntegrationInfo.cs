using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using torneTec.Common.Matlab.Properties;
using torneTec.Common.Matlab.Utils;
using torneTec.SessionManager;
using torneTec.SessionManager.Interfaces.Enums;
using Microsoft.Win32;
#if NET6_0_OR_GREATER
using System.Runtime.Versioning;
#endif
namespace torneTec.Common.Matlab.Implementation
{
    /// <summary>
    /// This internal class implements the functionality of interface IMatlabIntegrationInfo.
    /// See this interface's help for further information.
    /// </summary>
#if NET6_0_OR_GREATER
    [SupportedOSPlatform("windows6.2")]
#endif
    internal class MatlabIntegrationInfo : IMatlabIntegrationInfo
    {
        #region member variables
        /// <summary>
        /// True if <see cref="InternalInitialize"/> has been executed.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// error code holding information about problems that may occur when
        /// working with the file
        /// </summary>
        private MatlabIntegrationErrorCode fileErrorCode;

        /// <summary>
        /// Installation Set roots of the available installation sets
        /// </summary>
        private readonly List<string> installationSets = new List<string>();

        /// <summary>
        /// MATLAB roots of the MATLAB installations detected on the system by torneTec
        /// </summary>
        private readonly List<string> matlabInstallations = new List<string>();

        /// <summary>
        /// MATLAB roots of the MATLAB installation specified by the user via AddMatlabInstallation.
        /// </summary>
        private readonly List<string> customMatlabInstallations = new List<string>();

        /// <summary>
        /// pairs of installation set roots and matching MATLAB roots
        /// </summary>
        private readonly List<MatlabTornetecInstallationPair> matlabTornetecInstallationPairs =
            new List<MatlabTornetecInstallationPair>();

        /// <summary>
        /// error message holding information about problems that may occur when
        /// working with the file
        /// </summary>
        private string fileErrorMessage = string.Empty;

        /// <summary>
        /// the root of the current installation set root
        /// </summary>
        private string currentInstallationSetRoot = string.Empty;

        /// <summary>
        /// the registry path of the torneTec software key
        /// </summary>
        private string registrySoftwarePath = @"SOFTWARE\torneTec\";

        #endregion member variables

        /// <summary>
        /// default constructor
        /// </summary>
        internal MatlabIntegrationInfo()
        {
        }

        #region private methods

        /// <summary>
        /// Initializes the instance for accessing the integration information.
        /// </summary>
        /// <param name="writeAccess">If true, the xml file will be initialized with write acesss
        /// to allow subsequent calls to methods like <see cref="SetIntegrated"/>,
        /// or <see cref="ClearIntegrated"/>.</param>
        private void InternalInitialize(bool writeAccess)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(InternalInitialize));
            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Specified parameter: {nameof(writeAccess)}='{writeAccess}'.",
                nameof(InternalInitialize));

            fileErrorCode = MatlabIntegrationErrorCode.None;
            fileErrorMessage = string.Empty;
            WriteAccessInitialized = false;

            var makeBackup = false;

            if (DisableWow64Redirect.Is64BitProcess())
            {
                registrySoftwarePath = @"SOFTWARE\Wow6432Node\torneTec\";
            }

            try
            {
                //  always read xml file, never create it from scratch
                ReadMatlabIntegrationXmlFile();
            }
            catch (InstallServiceException)
            {
                if (fileErrorCode == MatlabIntegrationErrorCode.FileCorrupted & writeAccess)
                {
                    //  If we have to deal with a corrupted file and we need write access
                    //  we make a backup, clear the file and reinitialize it.
                    makeBackup = true;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception e)
            {
                if (fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                    fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                    fileErrorMessage = e.Message;
                }

                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "Exception will be wrapped and rethrown.", e,
                    nameof(InternalInitialize));
                throw new InstallServiceException(Resources.ErrorUnexpectedExceptionInInitialize, e);
            }

            if (makeBackup && writeAccess)
            {
                //  Note that even if we backup%restore the file we cannot
                //  restore user defined MATLAB installations
                try
                {
                    InternalClear(false);
                    ReadMatlabIntegrationXmlFile();
                }
                catch (Exception e)
                {
                    if (fileErrorCode == MatlabIntegrationErrorCode.None)
                    {
                        fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                        fileErrorMessage = e.Message;
                    }

                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, "Exception will be wrapped and rethrown.", e,
                        nameof(InternalInitialize));
                    throw new InstallServiceException(Resources.ErrorUnexpectedExceptionInInitialize, e);
                }
            }

            initialized = true;
            try
            {
                ReadLocalMatlabInstallations();
                ReadTornetecInstallations();
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(InternalInitialize));
                fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                fileErrorMessage = e.Message;
            }

            if (writeAccess && fileErrorCode == MatlabIntegrationErrorCode.None)
            {
                try
                {
                    WriteAccessInitialized = true;
                    CheckWritePermission(SerializationFilePath);
                    RemoveObsoleteIntegrations();
                    SaveChanges();
                }
                catch (Exception e)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(InternalInitialize));
                    WriteAccessInitialized = false;
                    fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
                    fileErrorMessage = e.Message;
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(InternalInitialize));
        }

        /// <summary>
        /// Check if at least there is a minimum of write permission for the specified file.
        /// </summary>
        /// <param name="filePath">Full path name of file to check.</param>
        /// <exception cref="InstallServiceException">In case of any error.</exception>
        private static void CheckWritePermission(string filePath)
        {
            SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationInfo), "Start.", nameof(CheckWritePermission));
            SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationInfo), $"Specified parameter: {nameof(filePath)}={filePath}",
                nameof(CheckWritePermission));

            var fileAttributes = File.GetAttributes(filePath);

            // if file is read only, remove this attribute
            if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                try
                {
                    // we do an and operation and a bitwise complement operator is necessary here
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    fileAttributes &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(filePath, fileAttributes);
                }
                catch (Exception e)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabIntegrationInfo), true,
                        "Exception will be wrapped and rethrown.", e, nameof(CheckWritePermission));
                    throw new InstallServiceException(Resources.ErrorReadOnlyFlagClearException, e);
                }
            }

            // open file only to see if an exception is thrown
            StreamWriter fileWriter = null;
            try
            {
                fileWriter = File.AppendText(filePath);
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabIntegrationInfo), true,
                    "Exception will be wrapped and rethrown.", e, nameof(CheckWritePermission));
                throw new InstallServiceException(Resources.ErrorXmlFileAccessException, e);
            }
            finally
            {
                if (fileWriter != null)
                {
                    fileWriter.Close();
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationInfo), "End.", nameof(CheckWritePermission));
        }

        /// <summary>
        /// Get folder where serialization file will be saved.
        /// </summary>
        /// <returns>Folder for serialization file</returns>
        protected static string GetSerializationFolder()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "torneTec",
                "MatlabIntegration");
        }

        /// <summary>
        /// Gets the Installation Set kind of the given Installation Set.
        /// In case of any error InstallationSetKind.None will be returned.
        /// </summary>
        /// <param name="installationSetRoot">The installation set root.</param>
        /// <returns>The matching InstallationSetKind.</returns>
        private InstallationSetKind GetInstallationSetKind(string installationSetRoot)
        {
            try
            {
                var instSet = InstallationSetServer.Instance.GetInstallationSet(installationSetRoot);
                if (instSet.Type == InstallationSetKind.TornetecNext)
                {
                    // set to ControlDesk Next when it is ISD
                    return InstallationSetKind.ControlDeskNext;
                }
                return instSet.Type;
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                    e, nameof(GetInstallationSetKind));
            }
            return InstallationSetKind.None;
        }

        /// <summary>
        /// Determines if classic torneTec is integrated in MATLAB or not
        /// The classic torneTec implementation is used if no installationSetRoot is stored in the file.
        /// </summary>
        /// <param name="installationSetRoot">The installation set root.</param>
        /// <param name="matlabRoot">The matlab root.</param>
        /// <returns><c>true</c> if classic torneTec is integrated in MATLAB, else <c>false</c>.</returns>
        [ExcludeFromCodeCoverage] // Classic torneTec not supported in launcher
        private static bool IsClassicTornetecIntegrated(string installationSetRoot, string matlabRoot)
        {
            var isTornetecIntegrated = false;

            if (!string.IsNullOrEmpty(matlabRoot) && !string.IsNullOrEmpty(installationSetRoot))
            {
                matlabRoot = new DirectoryInfo(matlabRoot).NormalizedFullName();
                if (
                    MatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(installationSetRoot, out var classicMatlabRoot,
                        true)
                    && matlabRoot.PathEquals(classicMatlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                    isTornetecIntegrated = true;
                }
            }

            return isTornetecIntegrated;
        }

        /// <summary>
        /// Canonicalizes a DACL of the specified <see cref="NativeObjectSecurity"/> object.
        /// </summary>
        /// <param name="objectSecurity"><see cref="NativeObjectSecurity"/> object whose DACL to canonicalize.</param>
        [ExcludeFromCodeCoverage] // will not be tested
        private static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            try
            {
                if (objectSecurity == null)
                {
                    throw new ArgumentNullException(nameof(objectSecurity));
                }

                if (objectSecurity.AreAccessRulesCanonical)
                {
                    return;
                }

                var sd = new RawSecurityDescriptor(
                    objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));

                var deniedAces = new List<CommonAce>();
                var inheritedDeniedAces = new List<CommonAce>();
                var inheritedFromParentAces = new List<CommonAce>();
                var inheritedAllowedAces = new List<CommonAce>();
                var allowedAces = new List<CommonAce>();

                if (sd.DiscretionaryAcl != null)
                {
                    var enumerator = sd.DiscretionaryAcl.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var commonAce = (CommonAce)enumerator.Current;
                        if ((commonAce.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                        {
                            inheritedFromParentAces.Add(commonAce);
                        }
                        else
                        {
                            switch (commonAce.AceType)
                            {
                                case AceType.AccessAllowed:
                                    allowedAces.Add(commonAce);
                                    break;

                                case AceType.AccessDenied:
                                    deniedAces.Add(commonAce);
                                    break;

                                case AceType.AccessAllowedObject:
                                    inheritedAllowedAces.Add(commonAce);
                                    break;

                                case AceType.AccessDeniedObject:
                                    inheritedDeniedAces.Add(commonAce);
                                    break;
                            }
                        }
                    }

                    var index = 0;
                    var newDacl = new RawAcl(sd.DiscretionaryAcl.Revision, sd.DiscretionaryAcl.Count);
                    deniedAces.ForEach(x => newDacl.InsertAce(index++, x));
                    inheritedDeniedAces.ForEach(x => newDacl.InsertAce(index++, x));
                    allowedAces.ForEach(x => newDacl.InsertAce(index++, x));
                    inheritedAllowedAces.ForEach(x => newDacl.InsertAce(index++, x));

                    inheritedFromParentAces.ForEach(x => newDacl.InsertAce(index++, x));

                    if (index != sd.DiscretionaryAcl.Count)
                    {
                        // this is bad, pretend like nothing happened
                        return;
                    }

                    sd.DiscretionaryAcl = newDacl;
                }

                objectSecurity.SetSecurityDescriptorSddlForm(sd.GetSddlForm(AccessControlSections.Access),
                    AccessControlSections.Access);
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabIntegrationInfo), true, e, nameof(CanonicalizeDacl));
            }
        }

        /// <summary>
        /// Add rights to specified directory.
        /// </summary>
        /// <param name="folderName">Path of the directory.</param>
        [ExcludeFromCodeCoverage] // will not be tested
        private static void AddRightsToDirectory(string folderName)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationInfo), "Start.", nameof(AddRightsToDirectory));
                var directoryinfo = new DirectoryInfo(folderName);
                var directorySecurity = directoryinfo.GetAccessControl();
                CanonicalizeDacl(directorySecurity);
                var everyoneUserAccount = GetEveryoneAccountName();
                directorySecurity.AddAccessRule(
                    new FileSystemAccessRule(everyoneUserAccount, FileSystemRights.Modify,
                        AccessControlType.Allow));
                directoryinfo.SetAccessControl(directorySecurity);
                SessionManagerLogging.WriteInfoLogEntry(typeof(MatlabIntegrationInfo), "End.", nameof(AddRightsToDirectory));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(MatlabIntegrationInfo), true,
                    "Exception will be wrapped and rethrown.", e, nameof(AddRightsToDirectory));
                throw new InstallServiceException(Resources.ErrorAddingAccessRightsException, e);
            }
        }

        /// <summary>
        /// Add modify right to 'Everyone' for the specified file.
        /// </summary>
        /// <param name="fileName">Full path of file whose rights should be modified. </param>
        /// <param name="exception">Contains exception object in case an exception occurred.</param>
        /// <returns>True is returned if no error occurred, if an error occurred the exception
        /// and false are returned.</returns>
        [ExcludeFromCodeCoverage] // will not be tested
        private static bool AddModifyRightForEveryone(string fileName, out Exception exception)
        {
            exception = null;
            var result = false;
            var fileinfo = new FileInfo(fileName);
            try
            {
                var fileSecurity = fileinfo.GetAccessControl();
                CanonicalizeDacl(fileSecurity);
                var everyoneUserAccount = GetEveryoneAccountName();
                fileSecurity.AddAccessRule(
                    new FileSystemAccessRule(everyoneUserAccount, FileSystemRights.Modify,
                        AccessControlType.Allow));
                fileinfo.SetAccessControl(fileSecurity);
                result = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                exception = e;
            }
            return result;
        }

        /// <summary>
        /// Get localized account name for everyone.
        /// </summary>
        /// <returns>Account name</returns>
        [ExcludeFromCodeCoverage] // will not be tested, because a fail in this method will lead to deadlock for testing.
        private static string GetEveryoneAccountName()
        {
            if (new SecurityIdentifier(WellKnownSidType.WorldSid, null).Translate(typeof(NTAccount)) is NTAccount
                everyoneUserAccount)
            {
                return everyoneUserAccount.ToString();
            }

            return string.Empty;
        }

        private static bool CheckPathEqual(string path1, string path2)
        {
            return path1.PathEquals(path2, StringComparison.OrdinalIgnoreCase);
        }

        private static bool ContainsPath(IEnumerable<string> pathList, string path)
        {
            var ret = false;
            foreach (var currentPath in pathList)
            {
                if (CheckPathEqual(currentPath, path))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Clears the integration information.
        /// </summary>
        /// <param name="initialize">If true, the <see cref="InternalInitialize"/>
        /// will be called after the file has been backed up and a new empty file was created.</param>
        private void InternalClear(bool initialize)
        {
            fileErrorCode = MatlabIntegrationErrorCode.None;
            fileErrorMessage = string.Empty;

            try
            {
                // create a backup of the current file and create a new empty one
                BackupSerializationFile();
                WriteEmptySerializationFile();

                if (initialize)
                {
                    InternalInitialize(true);
                }
            }
            catch (Exception e)
            {
                if (fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                    fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                    fileErrorMessage = e.Message;
                }
            }
        }

        private bool IsPlatformApplicable(InstallServiceProvider provider, string matlabInstallation,
            MatlabPlatformFilter platforms)
        {
            var isPlatformApplicable = true;
            var installService = provider.CreateInstallService(matlabInstallation);
            if (installService.VerifyMatlabInstallation())
            {
                var is64Bit = installService.IsNative64Bit;
                if ((is64Bit && (platforms & MatlabPlatformFilter.MatlabX64) == 0) ||
                    (!is64Bit && (platforms & MatlabPlatformFilter.MatlabX86) == 0))
                {
                    isPlatformApplicable = false;
                }
            }
            return isPlatformApplicable;
        }

        /// <summary>
        /// Read integration information by XML serialization.
        /// </summary>
        /// <remarks>If file does not exist or cannot be read an empty
        /// file will be written using <see cref="WriteEmptySerializationFile"/></remarks>.
        [ExcludeFromCodeCoverage] // will not be tested in this UnitTest
        private void ReadMatlabIntegrationXmlFile()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(ReadMatlabIntegrationXmlFile));
            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Path of the xml file which will be read: {SerializationFilePath}",
                nameof(ReadMatlabIntegrationXmlFile));

            var filePath = SerializationFilePath;
            XmlReader reader = null;

            customMatlabInstallations.Clear();
            matlabTornetecInstallationPairs.Clear();
            var isFileCorrupted = false;

            // if file does not exist write an empty one
            if (File.Exists(filePath))
            {
                try
                {
                    // Create reader
                    reader = XmlReader.Create(filePath);

                    // Get XML document
                    var xmlDocument = new XmlDocument();
                    xmlDocument.Load(reader);

                    // Check if node is available
                    var node = xmlDocument.SelectSingleNode("descendant::MatlabIntegrationInfo");
                    if (node != null)
                    {
                        foreach (XmlNode nodeFiles in node.ChildNodes)
                        {
                            // get custom installed MATLAB installations
                            if (nodeFiles.Name == Resources.NodeUserDefinedMatlabInstallation)
                            {
                                var attributes = nodeFiles.Attributes;
                                if (attributes != null)
                                {
                                    foreach (XmlAttribute attribute in attributes)
                                    {
                                        Trace.WriteLine("Add to custom MATLAB installation: " + attribute.InnerText);
                                        customMatlabInstallations.Add(attribute.InnerText);
                                    }
                                }
                            }

                            // get integration combinations
                            if (nodeFiles.Name == Resources.NodeMatlabIntegrationItem)
                            {
                                var installationSetRoot = string.Empty;
                                var matlabRoot = string.Empty;
                                var isPreferredMatlab = false;

                                var attributes = nodeFiles.Attributes;
                                if (attributes != null)
                                {
                                    foreach (XmlAttribute attribute in attributes)
                                    {
                                        if (attribute.Name == Resources.AttributeInstallationSetRoot)
                                        {
                                            installationSetRoot = attribute.InnerText;
                                        }

                                        if (attribute.Name == Resources.AttributeMatlabRoot)
                                        {
                                            matlabRoot = attribute.InnerText;
                                        }

                                        if (attribute.Name == Resources.AttributeIsPreferredMatlab)
                                        {
                                            try
                                            {
                                                isPreferredMatlab = XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant());
                                            }
                                            catch (Exception)
                                            {
                                                // Some values may be invalid, so ignore it
                                                isPreferredMatlab = false;
                                            }
                                        }
                                    }
                                }
                                AddInstallationPair(installationSetRoot, matlabRoot, isPreferredMatlab);
                            }
                        }
                    }
                }
                catch (XmlException e)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(),
                        true, "An empty file will now be created.", e, nameof(ReadMatlabIntegrationXmlFile));

                    // mark file as corrupted
                    isFileCorrupted = true;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                if (isFileCorrupted)
                {
                    WriteEmptySerializationFile();
                }
            }
            else
            {
                // create empty file
                SessionManagerLogging.WriteInfoLogEntry(GetType(),
                    $"File {SerializationFilePath} does not exist. An empty file will now be created.", nameof(ReadMatlabIntegrationXmlFile));
                WriteEmptySerializationFile();
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(ReadMatlabIntegrationXmlFile));
        }

        /// <summary>
        /// Adds an installation pair to the available list.
        /// </summary>
        /// <param name="installationSetRoot">The installation set root.</param>
        /// <param name="matlabRoot">The matlab root.</param>
        /// <param name="isPreferredMatlab">if set to <c>true</c>, the combination will be preferred setting in MATLAB.</param>
        private void AddInstallationPair(string installationSetRoot, string matlabRoot, bool isPreferredMatlab)
        {
            // add integration information if not available in file
            if (!CheckIdzIntegration(installationSetRoot, matlabRoot))
            {
                Trace.WriteLine($@"AddInstallationPair: {installationSetRoot} - {matlabRoot}  {(isPreferredMatlab ? "(pref.)" : string.Empty)}");
                var instSetPair = new MatlabTornetecInstallationPair(installationSetRoot, matlabRoot, isPreferredMatlab);
                matlabTornetecInstallationPairs.Add(instSetPair);
            }
        }

        /// <summary>
        /// Reads installed MATLAB installations.
        /// </summary>
        private void ReadLocalMatlabInstallations()
        {
            matlabInstallations.Clear();
            IMatlabQuery query = new MatlabQuery();
            IList<string> matlabInstallationPaths = query.GetLocalMatlabInstallations(
                MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64);
            foreach (var matlabInstallationPath in matlabInstallationPaths)
            {
                matlabInstallations.Add(matlabInstallationPath);
            }
        }

        /// <summary>
        /// Reads installed torneTec installations.
        /// </summary>
        protected virtual void ReadTornetecInstallations()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(ReadTornetecInstallations));

            try
            {
                //  clear installation sets list
                installationSets.Clear();

                //  get torneTec Installation Sets
                foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
                {
                    AddTornetecInstallationSet(installationSet.RootDirectory);
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(ReadTornetecInstallations));
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(ReadTornetecInstallations));
        }

        /// <summary>
        /// Helper method to add a torneTec installation set to the list of available installations.
        /// </summary>
        /// <param name="tornetecInstallationSet">Installation set root.</param>
        protected void AddTornetecInstallationSet(string tornetecInstallationSet)
        {
            installationSets.Add(tornetecInstallationSet);
        }

        /// <summary>
        /// Gets the custom installation sets file.
        /// </summary>
        /// <returns>The custom installation sets file.</returns>
        [ExcludeFromCodeCoverage] // Path cannot be faked as the method is static
        protected static string GetCustomInstallationSetsFile()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "torneTec", "CustomInstallationSets", "CustomInstallationSets.xml");
        }

        /// <summary>
        /// Removes Integration of the same installationSetKind.
        /// </summary>
        /// <param name="installationSetRoot">Root of installation set.</param>
        /// <param name="matlabRoot">Root of MATLAB installation.</param>
        private void RemoveIntegrationOfSameInstallationSetKind(string installationSetRoot, string matlabRoot)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(RemoveIntegrationOfSameInstallationSetKind));
            SessionManagerLogging.WriteInfoLogEntry(GetType(),
                $"Specified parameters: {nameof(installationSetRoot)}={installationSetRoot}, {nameof(matlabRoot)}={matlabRoot}",
                nameof(RemoveIntegrationOfSameInstallationSetKind));

            var currentInstallationSetKind = GetInstallationSetKind(installationSetRoot);

            // Remove same kind of installation set, because they will not get integrated
            if (!InstallationSetKindInfo.SupportsNonExclusiveMatlabIntegrations(currentInstallationSetKind))
            {
                foreach (var currentInstSetRoot in installationSets)
                {
                    if (!currentInstSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) &&
                        currentInstallationSetKind == GetInstallationSetKind(currentInstSetRoot))
                    {
                        // another installation set with the same integration scheme
                        // will be removed
                        ClearIntegrated(currentInstSetRoot, matlabRoot);
                    }
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(RemoveIntegrationOfSameInstallationSetKind));
        }

        /// <summary>
        /// Clears all integration information related to a specific MATLAB installation.
        /// </summary>
        /// <param name="matlabRoot">Root directory of MATLAB installation to clear</param>
        private void ClearAllIntegrated(string matlabRoot)
        {
            Trace.WriteLine("ClearAllIntegrated for " + matlabRoot);
            var currentIntegrationPairs =
                new List<MatlabTornetecInstallationPair>();
            foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
            {
                if (currentInstallationPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                    currentIntegrationPairs.Add(currentInstallationPair);
                }
            }

            foreach (var currentPair in currentIntegrationPairs)
            {
                matlabTornetecInstallationPairs.Remove(currentPair);
            }
        }

        /// <summary>
        /// Verify that <see cref="InternalInitialize"/> was called
        /// before.
        /// </summary>
        /// <exception cref="InstallServiceException">If <see cref="InternalInitialize"/>
        /// was not called before.</exception>
        private void VerifyInitialized()
        {
            if (!initialized)
            {
                throw new InstallServiceException(Resources.ErrorInitializeCallMissing);
            }
        }

        /// <summary>
        /// Removes installations sets of the same kind of the current installation set.
        /// </summary>
        private void RemoveDoubleInstallationsForCurrentKind()
        {
            // do this only for already set currentInstallationSetRoot
            if (!string.IsNullOrEmpty(currentInstallationSetRoot))
            {
                // this is needed because we cant remove inside the foreach
                var matlabRootsToRemove = new List<string>();

                foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
                {
                    // get MATLAB roots where the currentInstallationSetRoot is integrated
                    if (currentInstallationPair.InstallationSetRoot.PathEquals(currentInstallationSetRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        matlabRootsToRemove.Add(currentInstallationPair.MatlabInstallationRoot);
                    }
                }

                foreach (var matlabRoot in matlabRootsToRemove)
                {
                    RemoveIntegrationOfSameInstallationSetKind(currentInstallationSetRoot, matlabRoot);
                }
            }
        }

        /// <summary>
        /// Searches in the internal list of integrated pairs for the specified values.
        /// </summary>
        /// <param name="installationSetRoot">The installation set root.</param>
        /// <param name="matlabRoot">The MATLAB root.</param>
        /// <returns><c>true</c> if the pair is available in the list</returns>
        private bool CheckIdzIntegration(string installationSetRoot, string matlabRoot)
        {
            var isTornetecIntegrated = false;

            foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
            {
                if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) &&
                    currentInstallationPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                    isTornetecIntegrated = true;
                    break;
                }
            }

            return isTornetecIntegrated;
        }

        /// <summary>
        /// Sets the current installation set root.
        /// </summary>
        /// <param name="installationSetRoot">Current installation set root.</param>
        private void SetCurrentInstallationSetRoot(string installationSetRoot)
        {
            // clean up only if currentInstallationSetRoot got changed
            if (!string.IsNullOrEmpty(currentInstallationSetRoot) && currentInstallationSetRoot != installationSetRoot)
            {
                RemoveDoubleInstallationsForCurrentKind();
            }

            // set installation set root as new current root
            currentInstallationSetRoot = installationSetRoot;
            Trace.WriteLine("Current installation set root is: " + installationSetRoot);
        }

        /// <summary>
        /// Write empty serialization file.
        /// </summary>
        [ExcludeFromCodeCoverage] // will not be tested, StringWriter can be faked.
        private void WriteEmptySerializationFile()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(WriteEmptySerializationFile));
            XmlWriter xmlWriter = null;

            try
            {
                var folderName = GetSerializationFolder();
                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                    AddRightsToDirectory(folderName);
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                    "Exception will be wrapped and rethrown.", e, nameof(WriteEmptySerializationFile));
                fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
                fileErrorMessage = e.Message;
                throw new InstallServiceException(Resources.ErrorCreatingEmptySerializationFileException, e);
            }

            try
            {
                // Create empty XmlWriter
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "  ",
                    NewLineOnAttributes = true
                };
                xmlWriter = XmlWriter.Create(SerializationFilePath, settings);

                // Create XML node
                var document = new XmlDocument();
                var xmlNodeMlIntegrationInfo = document.CreateNode(Resources.NodeTypeElement,
                    Resources.NodeMatlabIntegrationInfo, string.Empty);
                document.AppendChild(xmlNodeMlIntegrationInfo);
                document.Save(xmlWriter);
                xmlWriter.Close();

                // add modify right for everyone, every other user
                Exception e;
                if (!AddModifyRightForEveryone(SerializationFilePath, out e))
                {
                    fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
                    fileErrorMessage = e.Message;
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                    "Exception will be wrapped and rethrown.",
                    e, nameof(WriteEmptySerializationFile));
                fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                fileErrorMessage = e.Message;
                throw new InstallServiceException(Resources.ErrorSaveChangesException, e);
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(WriteEmptySerializationFile));
        }

        /// <summary>
        /// Backups the serialization file.
        /// </summary>
        private void BackupSerializationFile()
        {
            try
            {
                if (!string.IsNullOrEmpty(SerializationFilePath) && File.Exists(SerializationFilePath))
                {
                    var bakFileName = Path.ChangeExtension(SerializationFilePath, "bak");
                    if (!string.IsNullOrEmpty(bakFileName))
                    {
                        if (File.Exists(bakFileName))
                        {
                            File.Delete(bakFileName);
                        }

                        File.Move(SerializationFilePath, bakFileName);
                        Trace.WriteLine("File " + SerializationFilePath + " renamed to " + bakFileName + ".");
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("BackupSerializationFile failed: " + e.Message);
            }
        }

        /// <summary>
        /// Removes MATLAB intergrations that refer to uninstalled or removed MATLAB/MathWorks products.
        /// </summary>
        private void RemoveObsoleteIntegrations()
        {
            var removed = false;

            do
            {
                removed = false;
                foreach (var currentPair in matlabTornetecInstallationPairs)
                {
                    if (!ContainsPath(matlabInstallations, currentPair.MatlabInstallationRoot) &&
                        !ContainsPath(customMatlabInstallations, currentPair.MatlabInstallationRoot))
                    {
                        RemoveLocalMatlabInstallation(currentPair.MatlabInstallationRoot);
                        removed = true;
                        break; // exit foreach loop because the collection got modified
                    }
                }
            } while (removed);
        }

        #endregion
        /// <summary>
        /// Gets InstallationSetServer module.
        /// </summary>
        internal InstallationSetServer InstallationSetServer => InstallationSetServer.Instance;

        #region public methods

        /// <summary>
        /// Path name of the xml file that contains the integration information.
        /// </summary>
        /// <remarks>
        /// The xml file is in folder &lt;Program Data&gt;\torneTec\MatlabIntegration, which is typically
        /// C:\ProgramData\torneTec\MatlabIntegration.
        /// This property is virtual to allow for unit testing.
        /// </remarks>
        public virtual string SerializationFilePath => Path.Combine(GetSerializationFolder(), "MatlabIntegration.xml");

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.InitializeForReadAccess"/>.
        /// </summary>
        public void InitializeForReadAccess()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(InitializeForReadAccess));
            InternalInitialize(false);
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(InitializeForReadAccess));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.InitializeForWriteAccess"/>.
        /// </summary>
        public void InitializeForWriteAccess()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(InitializeForWriteAccess));
            InternalInitialize(true);
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(InitializeForWriteAccess));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.TryInitializeForReadAccess"/>.
        /// </summary>
        public void TryInitializeForReadAccess()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(TryInitializeForReadAccess));
            try
            {
                InternalInitialize(false);
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(TryInitializeForReadAccess));
                if (fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                    fileErrorMessage = e.Message;
                    fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(TryInitializeForReadAccess));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.TryInitializeForWriteAccess"/>.
        /// </summary>
        public void TryInitializeForWriteAccess()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(TryInitializeForWriteAccess));
            try
            {
                InternalInitialize(true);
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(TryInitializeForWriteAccess));
                if (fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                    fileErrorMessage = e.Message;
                    fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(TryInitializeForWriteAccess));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.IsProperlyInitialized"/>.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool IsProperlyInitialized(out MatlabIntegrationErrorCode errorCode, out string errorMessage)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(IsProperlyInitialized));
            errorCode = MatlabIntegrationErrorCode.None;
            errorMessage = string.Empty;
            var isProperlyInitialized = true;

            if (fileErrorCode != MatlabIntegrationErrorCode.None)
            {
                errorCode = fileErrorCode;
                errorMessage = fileErrorMessage;
                isProperlyInitialized = false;
            }
            else if (!initialized)
            {
                errorCode = MatlabIntegrationErrorCode.NotInitialized;
                isProperlyInitialized = false;
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(),
                $"Returning these values: {nameof(errorCode)}='{errorCode}', {nameof(errorMessage)}='{errorMessage}', return value='{isProperlyInitialized}'.",
                nameof(IsProperlyInitialized));
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(IsProperlyInitialized));
            return isProperlyInitialized;
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.Clear"/>.
        /// </summary>
        public void Clear()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(Clear));
                var createNewFile = WriteAccessInitialized;
                if (!WriteAccessInitialized)
                {
                    // we have to check if file is corrupt
                    try
                    {
                        ReadMatlabIntegrationXmlFile();
                    }
                    catch (Exception e)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                            "The xml file seems to be corrupted and will now be cleared.", e, nameof(Clear));
                        createNewFile = true;
                    }
                }
                if (createNewFile)
                {
                    InternalClear(true);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(Clear));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(Clear));
            }
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.SaveChanges"/>.
        /// </summary>
        public void SaveChanges()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(SaveChanges));
            XmlWriter xmlWriter = null;
            try
            {
                if (!WriteAccessInitialized)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), $"Value of property {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                        nameof(SaveChanges));
                    fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                    fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
                }
                else
                {
                    VerifyInitialized();
                    if (!File.Exists(SerializationFilePath))
                    {
                        WriteEmptySerializationFile();
                    }

                    CheckWritePermission(SerializationFilePath);
                    RemoveDoubleInstallationsForCurrentKind();

                    var settings = new XmlWriterSettings
                    {
                        Indent = true,
                        IndentChars = "  ",
                        NewLineOnAttributes = true
                    };

                    var document = new XmlDocument();
                    var xmlNodeMlIntegrationInfo = document.CreateNode(Resources.NodeTypeElement,
                        Resources.NodeMatlabIntegrationInfo, string.Empty);
                    document.AppendChild(xmlNodeMlIntegrationInfo);

                    // write user defined MATLAB installations
                    foreach (var customMatlabInstallation in customMatlabInstallations)
                    {
                        var customNode = document.CreateNode(Resources.NodeTypeElement,
                            Resources.NodeUserDefinedMatlabInstallation, string.Empty);
                        var attributes = customNode.Attributes;
                        var matlabRootAttribute = document.CreateAttribute(Resources.AttributeMatlabRoot);
                        matlabRootAttribute.InnerText = customMatlabInstallation;
                        if (attributes != null)
                        {
                            attributes.Append(matlabRootAttribute);
                        }
                        xmlNodeMlIntegrationInfo.AppendChild(customNode);
                    }

                    // write integration combinations
                    var provider = new InstallServiceProvider();
                    foreach (var installationPair in matlabTornetecInstallationPairs)
                    {
                        var itemNode = document.CreateNode(Resources.NodeTypeElement,
                            Resources.NodeMatlabIntegrationItem, string.Empty);
                        var attributes = itemNode.Attributes;

                        var installationSetRootAttribute = document.CreateAttribute(Resources.AttributeInstallationSetRoot);
                        installationSetRootAttribute.InnerText = installationPair.InstallationSetRoot;
                        attributes?.Append(installationSetRootAttribute);

                        var matlabRootAttribute = document.CreateAttribute(Resources.AttributeMatlabRoot);
                        matlabRootAttribute.InnerText = installationPair.MatlabInstallationRoot;
                        attributes?.Append(matlabRootAttribute);

                        var isPreferredAttribute = document.CreateAttribute(Resources.AttributeIsPreferredMatlab);
                        isPreferredAttribute.InnerText = XmlConvert.ToString(installationPair.IsPreferredMatlabInstallation);
                        attributes?.Append(isPreferredAttribute);

                        xmlNodeMlIntegrationInfo.AppendChild(itemNode);

                        // make sure the MATLAB hook is installed
                        var installService = provider.CreateInstallService(installationPair.MatlabInstallationRoot);
                        if (installService.VerifyMatlabInstallation() && !installService.IsDsMatlabHookInstalled &&
                            installService.CanAddDsMatlabHook)
                        {
                            installService.AddDsMatlabHook();
                        }
                    }

                    // The file is opened, and so emptied, only once the document is complete.
                    xmlWriter = XmlWriter.Create(SerializationFilePath, settings);
                    document.Save(xmlWriter);
                }
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(SaveChanges));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(SaveChanges));
                if (fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                    fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                    fileErrorMessage = e.Message;
                }
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.GetMatlabInstallations"/>.
        /// </summary>
        /// <param name="platforms"></param>
        public IList<string> GetMatlabInstallations(MatlabPlatformFilter platforms)
        {
            VerifyInitialized();
            var provider = new InstallServiceProvider();
            var matlabRoots = new List<string>();
            foreach (var customMatlabInstallation in customMatlabInstallations)
            {
                if (!ContainsPath(matlabRoots, customMatlabInstallation) &&
                    IsPlatformApplicable(provider, customMatlabInstallation, platforms))
                {
                    matlabRoots.Add(customMatlabInstallation);
                }
            }

            foreach (var matlabInstallation in matlabInstallations)
            {
                if (!ContainsPath(matlabRoots, matlabInstallation) &&
                    IsPlatformApplicable(provider, matlabInstallation, platforms))
                {
                    matlabRoots.Add(matlabInstallation);
                }
            }
            return matlabRoots;
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.IsIntegrated"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        /// <param name="matlabRoot"></param>
        public bool IsIntegrated(string installationSetRoot, string matlabRoot)
        {
            VerifyInitialized();
            var isIntegrated = CheckIdzIntegration(installationSetRoot, matlabRoot);
            if (!isIntegrated)
            {
                isIntegrated = IsClassicTornetecIntegrated(installationSetRoot, matlabRoot);
            }
            Trace.WriteLine("MatlabIntegrationInfo.IsIntegrated(" + installationSetRoot + ", " + matlabRoot + ") returns " + isIntegrated);
            return isIntegrated;
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.SetIntegrated"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        /// <param name="matlabRoot"></param>
        public void SetIntegrated(string installationSetRoot, string matlabRoot)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(SetIntegrated));
                SessionManagerLogging.WriteInfoLogEntry(GetType(),
                    $"Specified parameters: {nameof(installationSetRoot)}={installationSetRoot}, {nameof(matlabRoot)}={matlabRoot}",
                    nameof(SetIntegrated));
                if (!WriteAccessInitialized)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), $"Value of {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                        nameof(SetIntegrated));
                    fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                    fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
                }
                else
                {
                    VerifyInitialized();
                    SetCurrentInstallationSetRoot(installationSetRoot);
                    AddInstallationPair(installationSetRoot, matlabRoot, false);
                }
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(SetIntegrated));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(SetIntegrated));
            }
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.ClearIntegrated"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        /// <param name="matlabRoot"></param>
        public void ClearIntegrated(string installationSetRoot, string matlabRoot)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(ClearIntegrated));
            SessionManagerLogging.WriteInfoLogEntry(GetType(),
                $"Specified parameters: {nameof(installationSetRoot)}={installationSetRoot}, {nameof(matlabRoot)}={matlabRoot}",
                nameof(ClearIntegrated));
            try
            {
                if (!WriteAccessInitialized)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), $"Property {nameof(WriteAccessInitialized)} is false. No integration will be removed.",
                        nameof(ClearIntegrated));
                    Trace.WriteLine("ClearIntegrated was called but no write access was requested.");
                    fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                    fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
                }
                else
                {
                    VerifyInitialized();
                    var pairsToRemove = new List<MatlabTornetecInstallationPair>();
                    foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
                    {
                        if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) &&
                            currentInstallationPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            pairsToRemove.Add(currentInstallationPair);
                        }
                    }

                    foreach (var pairToRemove in pairsToRemove)
                    {
                        Trace.WriteLine("Remove installation pair " + pairToRemove.InstallationSetRoot + " - " + pairToRemove.MatlabInstallationRoot + ".");
                        matlabTornetecInstallationPairs.Remove(pairToRemove);
                    }
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(ClearIntegrated));
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(ClearIntegrated));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.AddMatlabInstallation"/>.
        /// </summary>
        /// <param name="matlabRoot"></param>
        public void AddMatlabInstallation(string matlabRoot)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(AddMatlabInstallation));
                SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Specified parameter: {nameof(matlabRoot)}={matlabRoot}",
                    nameof(AddMatlabInstallation));
                if (!WriteAccessInitialized)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Value of {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                        nameof(AddMatlabInstallation));
                    fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                    fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
                }
                else
                {
                    VerifyInitialized();
                    //  check if the MATLAB installation was already registered as custom installation
                    if (!ContainsPath(customMatlabInstallations, matlabRoot))
                    {
                        //  check if the MATLAB installation was autonomously detected by the local query
                        if (!ContainsPath(matlabInstallations, matlabRoot))
                        {
                            //  ok, we insert a new custom installation
                            customMatlabInstallations.Add(matlabRoot);
                        }
                    }
                }
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.",
                    nameof(AddMatlabInstallation));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(AddMatlabInstallation));
            }
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.RemoveMatlabInstallation"/>.
        /// </summary>
        /// <param name="matlabRoot"></param>
        public void RemoveMatlabInstallation(string matlabRoot)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(RemoveMatlabInstallation));
            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Specified parameter: {nameof(matlabRoot)}={matlabRoot}",
                nameof(RemoveMatlabInstallation));
            if (!WriteAccessInitialized)
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Value of {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                    nameof(RemoveMatlabInstallation));
                fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
            }
            else
            {
                VerifyInitialized();
                ClearAllIntegrated(matlabRoot);
                customMatlabInstallations.Remove(matlabRoot);
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(RemoveMatlabInstallation));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.RemoveLocalMatlabInstallation"/>.
        /// </summary>
        /// <param name="matlabRoot"></param>
        public void RemoveLocalMatlabInstallation(string matlabRoot)
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(RemoveLocalMatlabInstallation));
            SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Specified parameter: {nameof(matlabRoot)}={matlabRoot}",
                nameof(RemoveLocalMatlabInstallation));
            if (!WriteAccessInitialized)
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Value of {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                    nameof(RemoveLocalMatlabInstallation));
                fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
            }
            else
            {
                VerifyInitialized();
                ClearAllIntegrated(matlabRoot);
                matlabInstallations.Remove(matlabRoot);
            }
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(RemoveLocalMatlabInstallation));
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.GetAssociatedMatlabInstallations"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        public IList<string> GetAssociatedMatlabInstallations(string installationSetRoot)
        {
            var matlabRoots = new List<string>();
            foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
            {
                if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase))
                {
                    matlabRoots.Add(currentInstallationPair.MatlabInstallationRoot);
                }
            }

            if (matlabRoots.Count == 0)
            {
                if (MatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(installationSetRoot,
                    out var matlabRoot, true))
                {
                    matlabRoots.Add(matlabRoot);
                }
            }
            return matlabRoots;
        }


        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.GetAssociatedInstallationsSets"/>.
        /// </summary>
        /// <param name="matlabRoot"></param>
        [SuppressMessage("Microsoft.Performance", "CA1808:AvoidCallsThatBloatIL",
            Justification = "necessary for proper initialization")]
        public IList<string> GetAssociatedInstallationsSets(string matlabRoot)
        {
            //  iterate over all defined installation pairs and
            //  add all Installation Sets the match the matlab root
            var instSetRoots = new List<string>();
            foreach (var currentIntSetPair in matlabTornetecInstallationPairs)
            {
                var isMatch = currentIntSetPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase);
                if (isMatch)
                {
                    instSetRoots.Add(currentIntSetPair.InstallationSetRoot);
                }
            }

            //  workaround for Classic torneTec integration:
            //  add the active set defined in master setup if it uses this MATLAB
            string registryPath = registrySoftwarePath + @"torneTec Master Setup";
            using (var masterSetupKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (masterSetupKey != null)
                {
                    if (masterSetupKey.GetValue("ActiveVersion") is string activeVersion
                        && !string.IsNullOrEmpty(activeVersion))
                    {
                        using var versionKey = masterSetupKey.OpenSubKey(activeVersion);
                        if (versionKey != null)
                        {
                            if (versionKey.GetValue("ActiveSet") is string activeSet
                                && !string.IsNullOrEmpty(activeSet))
                            {
                                using var instSetkey = versionKey.OpenSubKey(activeSet);
                                if (instSetkey != null)
                                {
                                    // get MatlabDir of classic torneTec
                                    if (instSetkey.GetValue("MatlabDir") is string matlabDir
                                        && !string.IsNullOrEmpty(matlabDir))
                                    {
                                        // check if classic torneTec should be added
                                        if (new DirectoryInfo(matlabDir).NormalizedFullName() ==
                                            new DirectoryInfo(matlabRoot).NormalizedFullName())
                                        {
                                            if (instSetkey.GetValue("torneTecPath") is string tornetecPath
                                                && !string.IsNullOrEmpty(tornetecPath))
                                            {
                                                instSetRoots.Add(tornetecPath);
                                            }
                                        }
                                    }
                                } // check for installation set key
                            } // check for active set value
                        } // check for version key
                    } // check active version value
                } // check Master Setup key
            }
            return instSetRoots;
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.SetPreferredMatlabInstallation"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        /// <param name="matlabRoot"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "This method does not throw any exceptions by design")]
        public void SetPreferredMatlabInstallation(string installationSetRoot, string matlabRoot)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(SetPreferredMatlabInstallation));
                SessionManagerLogging.WriteInfoLogEntry(GetType(),
                    $"Specified parameters: installationSetRoot={installationSetRoot}, matlabRoot={matlabRoot}",
                    nameof(SetPreferredMatlabInstallation));

                VerifyInitialized();

                if (!WriteAccessInitialized)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Value of {nameof(WriteAccessInitialized)} is false. Method will do nothing.",
                        nameof(SetPreferredMatlabInstallation));

                    fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                    fileErrorMessage = Resources.ErrorWriteAccessNotRequestedOrDenied;
                }
                else if (string.IsNullOrEmpty(installationSetRoot) || string.IsNullOrEmpty(matlabRoot))
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Method will do nothing due to invalid parameters.",
                        nameof(SetPreferredMatlabInstallation));
                }

                else
                {
                    SetCurrentInstallationSetRoot(installationSetRoot);
                    // get all installation pairs with the same installation set root
                    if (!CheckIdzIntegration(installationSetRoot, matlabRoot))
                    {
                        //  add manually, needed for preference
                        //  when no IDZ integration exists for this pair
                        var instSetPair = new MatlabTornetecInstallationPair(installationSetRoot,
                            matlabRoot, true);
                        matlabTornetecInstallationPairs.Add(instSetPair);
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Added installation pair: {installationSetRoot} - {matlabRoot} (preferred).",
                            nameof(SetPreferredMatlabInstallation));
                    }
                    foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
                    {
                        if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            var isPrefMatlabForCurrentIntegration =
                                currentInstallationPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase);

                            currentInstallationPair.IsPreferredMatlabInstallation = isPrefMatlabForCurrentIntegration;
                            SessionManagerLogging.WriteInfoLogEntry(GetType(),
                                $"Set value of {nameof(MatlabTornetecInstallationPair.IsPreferredMatlabInstallation)} to '{isPrefMatlabForCurrentIntegration}' for installation pair: {installationSetRoot} - {matlabRoot}.",
                                nameof(SetPreferredMatlabInstallation));
                        }
                    }
                }
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(SetPreferredMatlabInstallation));
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, e, nameof(SetPreferredMatlabInstallation));
            }
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.GetPreferredMatlabInstallation"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        public string GetPreferredMatlabInstallation(string installationSetRoot)
        {
            VerifyInitialized();
            var preferredMatlabInstallation = string.Empty;
            foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
            {
                if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase)
                    && currentInstallationPair.IsPreferredMatlabInstallation)
                {
                    // only allow one preferred MATLAB per installation set
                    if (string.IsNullOrEmpty(preferredMatlabInstallation))
                    {
                        preferredMatlabInstallation = currentInstallationPair.MatlabInstallationRoot;
                    }

                    // other preferred MATLAB was found, so reset preferred flag
                    else
                    {
                        Trace.WriteLine(
                            "Set 'IsPreferredMatlabInstallation to 'false' for " + currentInstallationPair.InstallationSetRoot + " - " + currentInstallationPair.MatlabInstallationRoot + ".");
                        currentInstallationPair.IsPreferredMatlabInstallation = false;
                    }
                }
            }
            Trace.WriteLine(
                "GetPreferredMatlabInstallation for " + installationSetRoot + " returns " + preferredMatlabInstallation + ".");
            return preferredMatlabInstallation;
        }

        /// <summary>
        /// This method is described at <see cref="IMatlabIntegrationInfo.IsPreferredMatlabInstallation"/>.
        /// </summary>
        /// <param name="installationSetRoot"></param>
        /// <param name="matlabRoot"></param>
        public bool IsPreferredMatlabInstallation(string installationSetRoot, string matlabRoot)
        {
            var isPreferredMatlabInstallation = false;

            VerifyInitialized();
            foreach (var currentInstallationPair in matlabTornetecInstallationPairs)
            {
                if (currentInstallationPair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) &&
                    currentInstallationPair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase) &&
                    currentInstallationPair.IsPreferredMatlabInstallation)
                {
                    isPreferredMatlabInstallation = true;
                }
            }
            return isPreferredMatlabInstallation;
        }

        #endregion

        #region public properties

        /// <summary>
        /// This property is described at
        /// <see cref="IMatlabIntegrationInfo.InstallationSets"/>.
        /// </summary>
        public IList<string> InstallationSets
        {
            get
            {
                VerifyInitialized();
                return installationSets;
            }
        }

        /// <summary>
        /// This property is described at
        /// <see cref="IMatlabIntegrationInfo.MatlabInstallations"/>.
        /// </summary>
        public IList<string> MatlabInstallations
        {
            get
            {
                VerifyInitialized();
                return GetMatlabInstallations(MatlabPlatformFilter.MatlabX86);
            }
        }

        /// <summary>
        /// This property is described at
        /// <see cref="IMatlabIntegrationInfo.WriteAccessInitialized"/>.
        /// </summary>
        /// <returns></returns>
        public bool WriteAccessInitialized { get; private set; }
        #endregion
    }
}
