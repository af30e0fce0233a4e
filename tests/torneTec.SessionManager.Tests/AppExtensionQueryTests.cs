/*
 * Checks the extension queries of a server built from copies of the SetA and SetB test
 * installations. Each result goes through Describe, so the comparisons do not depend on the order
 * the query returns. The tests cover filters by name, exact version, version ranges and
 * application compatibility, one query through the legacy interface, and an uninitialized factory
 * instance that answers with nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SessionManager.Interfaces;
using Xunit;
using LegacyInterfaces = torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager.Tests
{
    public class AppExtensionQueryTests
    {
        private static string Describe(IEnumerable<IAppExtension> extensions)
        {
            return string.Join(" ", extensions.Select(e => $"{e.UniqueName}-{e.Version}").OrderBy(s => s));
        }

        [Fact]
        public void EachQueryReturnsTheExtensionsItsNamePromises()
        {
            IAppExtensionQuery query = TestInstallations.CreateServer(TestInstallations.Copy("SetA"), TestInstallations.Copy("SetB"));

            Assert.Equal("CsvImport-1.0.0.0 CsvImport-2.1.0.0 CsvImport-3.0.0.0 ReportGen-1.5.0.0", Describe(query.GetAllAppExtensions()));
            // The name match ignores case: "csvIMPORT" finds all three CsvImport versions.
            Assert.Equal("CsvImport-1.0.0.0 CsvImport-2.1.0.0 CsvImport-3.0.0.0", Describe(query.GetAppExtensions("csvIMPORT")));
            Assert.Equal("CsvImport-2.1.0.0", Describe(query.GetAppExtensions("CsvImport", new Version(2, 1, 0, 0))));
            Assert.Equal("CsvImport-3.0.0.0", Describe(query.GetAppExtensionsWithVersionGreaterThan("CsvImport", new Version(2, 1, 0, 0))));
            Assert.Equal("CsvImport-2.1.0.0 CsvImport-3.0.0.0", Describe(query.GetAppExtensionsWithVersionGreaterEqualThan("CsvImport", new Version(2, 1, 0, 0))));
            Assert.Equal("CsvImport-1.0.0.0 CsvImport-2.1.0.0", Describe(query.GetAppExtensionsFromVersionToVersion("CsvImport", new Version(1, 0, 0, 0), new Version(2, 1, 0, 0))));
            Assert.Equal("CsvImport-2.1.0.0 CsvImport-3.0.0.0", Describe(query.GetAppExtensionsCompatibleWithApplication("ControlTool", new Version(7, 2, 0, 0))));
            Assert.Equal("ReportGen-1.5.0.0", Describe(query.GetAppExtensionsForApplicationNeglectAppVersion("reporter")));
            // The same object also implements the legacy interface, and its results expose
            // UniqueName as well.
            Assert.Equal(
                new[] { "CsvImport" },
                ((LegacyInterfaces.IAppExtensionQuery)query).GetAppExtensionsWithVersionGreaterThan("CsvImport", new Version(2, 1, 0, 0)).Select(e => e.UniqueName));
        }

        [Theory]
        [InlineData("ControlTool", "6.9.9.9", "CsvImport-1.0.0.0 CsvImport-3.0.0.0")] // below the included lower limit of [7.0, 8.0)
        [InlineData("ControlTool", "7.0.0.0", "CsvImport-1.0.0.0 CsvImport-2.1.0.0 CsvImport-3.0.0.0")] // included lower limit
        [InlineData("ControlTool", "7.5.0.0", "CsvImport-1.0.0.0 CsvImport-2.1.0.0 CsvImport-3.0.0.0")] // included upper limit of the range open below
        [InlineData("ControlTool", "8.0.0.0", "CsvImport-1.0.0.0")] // excluded upper limit; above the range open below
        [InlineData("ControlTool", "7.2.0.0", "CsvImport-2.1.0.0 CsvImport-3.0.0.0")] // the exclusion wins over the unbounded range
        [InlineData("Reporter", "2.0.0.0", "")] // excluded lower limit of the range open above
        [InlineData("Reporter", "99.0.0.0", "ReportGen-1.5.0.0")]
        [InlineData("Unknown", "1.0.0.0", "")]
        public void CompatibilityFollowsLimitsExclusionsAndOpenEnds(string application, string version, string expected)
        {
            IAppExtensionQuery query = TestInstallations.CreateServer(TestInstallations.Copy("SetA"), TestInstallations.Copy("SetB"));

            Assert.Equal(expected, Describe(query.GetAppExtensionsCompatibleWithApplication(application, Version.Parse(version))));
        }

        [Fact]
        public void QueriesAreEmptyBeforeTheServerIsInitialized()
        {
            // SetA is set up through CreateServer first. The empty results then show that a new
            // instance that was never initialized does not see it.
            TestInstallations.CreateServer(TestInstallations.Copy("SetA"));
            IAppExtensionQuery query = (IAppExtensionQuery)SessionManagerFactory.CreateInstance();

            Assert.Empty(query.GetAllAppExtensions());
            // Through the legacy interface, the name query is empty as well.
            Assert.Empty(((LegacyInterfaces.IAppExtensionQuery)query).GetAppExtensions("CsvImport"));
        }
    }
}
