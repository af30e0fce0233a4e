/*
 * Checks the MATLAB support. The query from InstallServiceProvider compares and validates version
 * strings. The install service reads version lines from contents files in a hand-made MATLAB
 * folder and gives a reason when a folder is incomplete. A set reads ML-integration metadata and
 * appends its config paths. Importing compatibility overrides checks schema and signature before
 * it looks for a target. CreateMatlab builds each folder in a fresh temp directory, and the
 * subpath constants name the files a valid folder needs.
 */
using System;
using System.IO;
using torneTec.Common.Matlab;
using torneTec.SessionManager.ContentProvider;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Misc;
using torneTec.SessionManager.Services;
using Xunit;

namespace torneTec.SessionManager.Tests
{
    public class MatlabTests
    {
        private static readonly IMatlabQuery Query = new InstallServiceProvider().CreateMatlabQuery();

        private const string MatlabRc = @"toolbox\local\matlabrc.m";
        private const string MatlabExe64 = @"bin\win64\matlab.exe";
        private const string MatlabContents = @"toolbox\matlab\general\contents.m";

        /// <summary>
        /// A hand-made MATLAB folder. The install service joins its subpaths with backslashes, so
        /// on Linux each subpath is one file name directly in the root.
        /// </summary>
        private static (string Root, IInstallService Service) CreateMatlab(params (string Subpath, string Text)[] files)
        {
            // The GUID in "N" format gives each call its own folder, so tests never share files.
            string root = Path.Combine(Path.GetTempPath(), "smtest_" + Guid.NewGuid().ToString("N"), "MATLAB");
            Directory.CreateDirectory(root);
            foreach ((string subpath, string text) in files)
            {
                string file = Path.Combine(root, subpath);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, text);
            }

            // The install service is created on the root path only after all the files exist.
            return (root, new InstallServiceProvider().CreateInstallService(root));
        }

        /// <summary>
        /// The comparison is numeric and part by part. "7.10" is greater than "7.9" because 10 &gt;
        /// 9, and "7.02" equals "7.2". A missing trailing part counts as 0, so "7.2" equals
        /// "7.2.0". "9" is neither greater than nor equal to "9.0.1", and "9.14" is below "10.0".
        /// </summary>
        [Theory]
        [InlineData("7.10", "7.9", true, false)]
        [InlineData("7.2", "7.2.0", false, true)]
        [InlineData("7.02", "7.2", false, true)]
        [InlineData("9.3.1", "9.3", true, false)]
        [InlineData("9", "9.0.1", false, false)]
        [InlineData("9.14", "10.0", false, false)]
        public void MatlabQueryComparesVersionsNumericallyPartByPart(string source, string destination, bool greater, bool equal)
        {
            Assert.Equal(greater, Query.IsSourceVersionGreaterDestinationVersion(source, destination));
            Assert.Equal(equal, Query.AreVersionsEqual(source, destination));
        }

        [Fact]
        public void MatlabQueryAcceptsOnlyNumericVersionsAndWrapsBadInput()
        {
            Assert.True(Query.IsValidVersion("9") && Query.IsValidVersion("9.3.0.713579"));
            // Leading or trailing dots, letters, a leading space, empty strings and null are all
            // rejected.
            Assert.All(new[] { null, "", "9.", ".9", "9.a", "R2017b", " 9.3" }, version => Assert.False(Query.IsValidVersion(version)));

            // Bad input is wrapped in InstallServiceException with the ArgumentException inside.
            // Its ParamName names the bad argument: "destinationRevision" for the second argument
            // of the greater comparison, "sourceVersion" for the first argument of the equality
            // check.
            ArgumentException invalid = Assert.IsType<ArgumentException>(Assert.Throws<InstallServiceException>(() => Query.IsSourceVersionGreaterDestinationVersion("9.3", "R2017b")).InnerException);
            Assert.Equal("destinationRevision", invalid.ParamName);
            invalid = Assert.IsType<ArgumentException>(Assert.Throws<InstallServiceException>(() => Query.AreVersionsEqual("9.", "9")).InnerException);
            Assert.Equal("sourceVersion", invalid.ParamName);
            // A numerically valid part with 11 digits overflows when parsed, and that overflow is
            // wrapped as well.
            Assert.IsType<OverflowException>(Assert.Throws<InstallServiceException>(() => Query.AreVersionsEqual("99999999999", "9")).InnerException);
        }

        [Fact]
        public void InstallServiceReadsTheVersionLinesOfTheContentsFiles()
        {
            // The contents files vary their layout: extra spaces after "%", a version without a
            // release, a capitalized Contents.m and a "%%" header line. All of them are still
            // read.
            IInstallService matlab = CreateMatlab(
                (MatlabRc, "% startup\n"),
                (MatlabExe64, string.Empty),
                (MatlabContents, "% MATLAB\n% Version 9.3 (R2017b) 24-Jul-2017\n"),
                (@"toolbox\simulink\simulink\contents.m", "% Simulink\n%   Version 9.0 (R2017b) 24-Jul-2017\n"),
                (@"toolbox\stateflow\stateflow\contents.m", "% Stateflow\n% Version 9 24-Jul-2017\n"),
                (@"toolbox\coder\simulinkcoder\Contents.m", "%% Simulink Coder\n% Version 8.13 (R2017b) 24-Jul-2017\n")).Service;

            Assert.True(matlab.VerifyMatlabInstallation());
            // The short form is the number, the normal form is the product name plus "Version" and
            // the number, the long form is the whole line, and the release comes from the
            // parentheses.
            Assert.Equal(("9.3", "MATLAB Version 9.3", "MATLAB Version 9.3 (R2017b) 24-Jul-2017", "R2017b"), (matlab.MatlabVersionShort, matlab.MatlabVersionNormal, matlab.MatlabVersionLong, matlab.MatlabRelease));
            Assert.Equal("Simulink Version 9.0 (R2017b) 24-Jul-2017", matlab.SimulinkVersionLong);
            Assert.Equal(("9", "Stateflow Version 9 24-Jul-2017"), (matlab.StateflowVersionShort, matlab.StateflowVersionLong));
            // The RealTimeWorkshop values come from the Simulink Coder file.
            Assert.Equal(("8.13", "Simulink Coder Version 8.13"), (matlab.RealTimeWorkshopVersionShort, matlab.RealTimeWorkshopVersionNormal));
            Assert.Equal(Environment.Is64BitOperatingSystem, matlab.IsNative64Bit);
        }

        [Fact]
        public void InstallServiceRejectsAFolderWithoutMatlabrcExeOrReadableVersionLine()
        {
            (string root, IInstallService noVersion) = CreateMatlab((MatlabRc, string.Empty), (MatlabExe64, string.Empty), (MatlabContents, "% MATLAB\n% Version R2017b\n"));
            // Without a number in the version line the installation is invalid, and the short
            // version stays null.
            Assert.Equal((false, null, "Cannot read the MATLAB version from the line '% Version R2017b'."), (noVersion.VerifyMatlabInstallation(), noVersion.MatlabVersionShort, noVersion.InvalidMatlabInstallationReason));

            (root, IInstallService noExe) = CreateMatlab((MatlabRc, string.Empty), (MatlabContents, "% MATLAB\n% Version 9.3 (R2017b) 24-Jul-2017\n"));
            Assert.Equal((false, $"No matlab.exe was found in the MATLAB installation '{root}'."), (noExe.VerifyMatlabInstallation(), noExe.InvalidMatlabInstallationReason));

            (root, IInstallService noMatlabRc) = CreateMatlab((MatlabExe64, string.Empty));
            // This folder also lacks contents.m, yet the reason names matlabrc.m, so that file is
            // checked before the version is read.
            Assert.Equal((false, $"The file '{Path.Combine(root, MatlabRc)}' is missing."), (noMatlabRc.VerifyMatlabInstallation(), noMatlabRc.InvalidMatlabInstallationReason));
        }

        [Fact]
        public void MlIntMetadataGivesTheConfigPathsOfValidFilesThatTheSetAppendsToAProductFolder()
        {
            // The set is built with a null first argument on the Data/Matlab folder, from which
            // AddMatlabIntegrationFromFile reads the metadata.
            InstallationSet set = new InstallationSet(null, Path.Combine(AppContext.BaseDirectory, "Data", "Matlab"));
            MatlabIntegrationContentProvider.AddMatlabIntegrationFromFile(set);

            // Only paths.xml counts: newer.xml has another version and invalid.xml fails the
            // schema. Empty paths and unknown platforms are left out.
            Assert.Equal("/p/cfg;/opt/tool/matlabenv64.inc;/opt/tool/extra64.inc", set.AppendMetaDataMlConfigPathX64("/p/cfg"));
            // Appending to an empty path adds no leading separator. The x86 call on null returns
            // just its path built from CommonProgramFiles.
            Assert.Equal("/opt/tool/matlabenv64.inc;/opt/tool/extra64.inc", set.AppendMetaDataMlConfigPathX64(string.Empty));
            Assert.Equal(EnvironmentAccess32.CommonProgramFiles + "/tool/matlabenv32.inc", set.AppendMetaDataMlConfigPathX86(null));

            InstallationSet withoutMlInt = new InstallationSet(null, Path.Combine(AppContext.BaseDirectory, "Data"));
            MatlabIntegrationContentProvider.AddMatlabIntegrationFromFile(withoutMlInt);
            // With no metadata, the x64 call returns its input unchanged and the x86 call returns
            // empty.
            Assert.Equal(("/p/cfg", string.Empty), (withoutMlInt.AppendMetaDataMlConfigPathX64("/p/cfg"), withoutMlInt.AppendMetaDataMlConfigPathX86(string.Empty)));
        }

        [Fact]
        public void OverridesImportNeedsTheSchemaAndAValidSignatureBeforeLookingForItsTarget()
        {
            string signed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Matlab", "MatlabCompatibilityOverrides.xml"));
            // The file targets SetA; this server holds only SetB, so a passing file is not copied.
            MatlabCompatibilityOverridesManager manager = new MatlabCompatibilityOverridesManager(TestInstallations.CreateServer(TestInstallations.Copy("SetB")));
            // Writes the text to a new temp file, runs Import(file, false), expects a
            // SessionManagerException and returns its message.
            string RefusalOf(string xml)
            {
                string file = Path.Combine(Path.GetTempPath(), "smtest_" + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(file, xml);
                return Assert.Throws<SessionManagerException>(() => manager.Import(file, false)).Message;
            }

            // The unmodified file passes schema and signature and fails only at the target lookup.
            Assert.Equal("Could not find an appropriate target installation for the specified file.", RefusalOf(signed));
            // Changing a single attribute value breaks the signature.
            Assert.StartsWith("Integrity check failed.", RefusalOf(signed.Replace("LeastSupportedMatlabVersion64=\"9.5\"", "LeastSupportedMatlabVersion64=\"9.6\"")));
            // Without the TargetInstallation attribute the file is refused with a message that
            // names that attribute.
            Assert.Contains("TargetInstallation", RefusalOf(signed.Replace("TargetInstallation=\"6F1C2A3E-0B7D-4C55-9A61-2F4E8D9B0A11*\"", string.Empty)));
        }
    }
}
