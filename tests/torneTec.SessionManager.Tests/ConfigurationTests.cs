/*
 * Checks the installations configuration. The tests build it from a server over test
 * installations, save it to an XML file and load it back. They compare a loaded configuration with
 * the current one to find deviations, and merge a maintenance feed into the available updates.
 * They also check that each schema version is validated and that restriction operators evaluate
 * correctly on version comparisons. SaveSetA is the shared setup: it copies SetA with a patch
 * added, appends the filtered feed if asked, and writes configuration.xml next to the copied set.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using torneTec.SessionManager.Configuration;
using torneTec.SessionManager.InstallationExtensions;
using Xunit;

namespace torneTec.SessionManager.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// SetA with a patch on its second product, and its configuration written to a file
        /// (with the maintenance extensions the hand-made feed offers for it, if asked).
        /// </summary>
        private static (InstallationsConfiguration Current, string File) SaveSetA(bool withFeed)
        {
            // The replacement turns the self-closing element ending in Hidden="true" into one
            // holding a ProductExtensions list with a single Patch, "3.0 P1". The feed entry MC
            // depends on this patch.
            string root = TestInstallations.Copy("SetA", xml => xml.Replace("Hidden=\"true\" />", "Hidden=\"true\"><ProductExtensions><ProductExtension Date=\"2025-06-03\" User=\"builder\" IssueId=\"ISS-303\" Kind=\"Patch\" Version=\"3.0 P1\" MajorVersion=\"3\" MinorVersion=\"0\" MaintenanceVersion=\"1\" BuildVersion=\"7\" PatchLevel=\"1\" HotfixLevel=\"0\" /></ProductExtensions></Product>"));
            var current = new InstallationsConfiguration(TestInstallations.CreateServer(root));
            if (withFeed)
            {
                // Passing true filters the feed against the current configuration. The later call
                // with false shows the unfiltered result.
                current.AppendAvailableUpdates(Feed(), true);
            }
            // The file goes into the parent folder of the copied root.
            string file = Path.Combine(Path.GetDirectoryName(root), "configuration.xml");
            current.SaveToFile(file);
            return (current, file);
        }

        private static Maintenance Feed()
        {
            // Reads Data/Maintenance.xml from the test output folder and deserializes it with
            // XmlSerializer. The using closes the stream after deserialization.
            using (Stream feed = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", "Maintenance.xml")))
            {
                return (Maintenance)new XmlSerializer(typeof(Maintenance)).Deserialize(feed);
            }
        }

        [Fact]
        public void AConfigurationOfHandMadeInstallationsWithAnOldLayoutExtensionLoadsBackValidWithoutDeviationUntilAProductVersionDiffers()
        {
            string rootA = TestInstallations.Copy("SetA");
            // SetB's product gets version numbers, so it is written with its old-layout extension (-1 for every number).
            string rootB = TestInstallations.Copy("SetB", xml => xml.Replace("User=\"olduser\">", "User=\"olduser\" MajorVersion=\"4\" MinorVersion=\"4\" MaintenanceVersion=\"0\" BuildVersion=\"3\">"));
            // Both roots go into one server, so the saved file records two installations.
            var current = new InstallationsConfiguration(TestInstallations.CreateServer(rootA, rootB));
            string file = Path.Combine(Path.GetDirectoryName(rootA), "configuration.xml");
            current.SaveToFile(file);

            InstallationsConfiguration loaded = InstallationsConfiguration.LoadFromFile(file);
            // The installations load back in the order given, with their root paths unchanged.
            Assert.Equal(new[] { rootA, rootB }, loaded.Configuration.Installations.Select(i => i.RootPath));
            Assert.Equal(new[] { "ControlTool", "ModelCompare" }, loaded.Configuration.Installations[0].Configuration.Products.Select(p => p.UniqueName));
            MaintenanceExtensionConfigurationInfo oldLayout = Assert.Single(Assert.Single(loaded.Configuration.Installations[1].Configuration.Products).Configuration.MaintenanceExtensions);
            // The old-layout extension keeps its version numbers as the string "-1".
            Assert.Equal((ExtensionKind.Patch, "-1", "-1"), (oldLayout.Kind, oldLayout.MajorVersion, oldLayout.HotfixLevel));
            // With nothing changed, comparing the loaded configuration against the current one
            // yields no deviating installation.
            Assert.Empty(loaded.GetDeviation(current).Installations);

            // The old-layout extension also becomes a mandatory hotfix, which the machine lacks.
            File.WriteAllText(file, File.ReadAllText(file).Replace("MaintenanceVersion=\"0\" BuildVersion=\"12\"", "MaintenanceVersion=\"0\" BuildVersion=\"14\"").Replace("Kind=\"Patch\" MajorVersion=\"-1\"", "Kind=\"Hotfix\" MajorVersion=\"-1\"").Replace("Demand=\"Optional\"", "Demand=\"Mandatory\""));
            // The file now claims build 14 where the machine has build 12. So the deviation later
            // reports "12" for BuildVersion and null for MajorVersion, which matches.
            InstallationsConfiguration changed = InstallationsConfiguration.LoadFromFile(file);
            // The comparison result is stored on the loaded configuration. The save and reload
            // that follow show the deviation survives a round trip through the file.
            changed.AppendDeviation(current);
            changed.SaveToFile(file);
            InstallationDeviationInfo[] installations = InstallationsConfiguration.LoadFromFile(file).Deviation.Installations.ToArray();
            // There is one entry per deviating installation, in order: SetA for the build
            // difference, then SetB for the missing hotfix.
            Assert.Equal(2, installations.Length);
            ProductDeviationInfo product = Assert.Single(installations[0].Deviation.Products);
            Assert.Equal(("6F1C2A3E-0B7D-4C55-9A61-2F4E8D9B0A11", "ControlTool", "12", null), (installations[0].ID, product.UniqueName, product.Deviation.BuildVersion, product.Deviation.MajorVersion));
            MaintenanceExtensionDeviationInfo missing = Assert.Single(Assert.Single(installations[1].Deviation.Products).Deviation.MaintenanceExtensions);
            // Installed is false because the machine lacks the extension that the file now
            // requires as a mandatory hotfix.
            Assert.Equal((ExtensionKind.Hotfix, "-1", false), (missing.Kind, missing.MajorVersion, missing.Deviation.Installed));
        }

        [Fact]
        public void AFeedOffersExactlyTheNewestExtensionsItsRestrictionsAllowThatAreNotInstalled()
        {
            (InstallationsConfiguration current, string file) = SaveSetA(true);

            // HF1 is installed, P20 has the successor P21, SP8/NeedsB/NeedsHF2 fail a restriction,
            // MC needs the patch of the second product, Removed/Elsewhere have no target here.
            Assert.Equal(new[] { "P21", "MC" }, current.AvailableMaintenanceExtensions.Items.Select(e => e.ID));
            // Reloading the saved file returns the same two offers, so the filtered list is
            // written to the file.
            Assert.Equal(new[] { "P21", "MC" }, InstallationsConfiguration.LoadFromFile(file).AvailableMaintenanceExtensions.Items.Select(e => e.ID));

            // Without the configuration only the predecessor goes.
            current.AppendAvailableUpdates(Feed(), false);
            // The feed order is kept, and only P20 is missing. P21 and MC do not appear twice, so
            // a second append replaces the earlier list rather than adding to it.
            Assert.Equal(new[] { "HF1", "P21", "SP8", "NeedsB", "NeedsHF2", "MC", "Removed", "Elsewhere" }, current.AvailableMaintenanceExtensions.Items.Select(e => e.ID));
        }

        /// <summary>
        /// Each row gives the schema version to write, whether the file carries feed extensions,
        /// and either the expected loaded version or an error prefix. Version 3.0 loads as 4.0,
        /// while 2.0 and 4.0 load as written.
        /// </summary>
        [Theory]
        [InlineData("1.0", false, "1.0", null)]
        [InlineData("1.0", true, null, "Validation of")] // version 1 knows no maintenance extensions
        [InlineData("2.0", true, "2.0", null)]
        [InlineData("3.0", true, "4.0", null)]
        [InlineData("4.0", true, "4.0", null)]
        [InlineData("5.0", false, null, "Value '5.0' is not supported")]
        [InlineData(null, false, null, "Root element of xml file does not have a 'SchemaVersion' attribute.")]
        public void LoadFromFileValidatesEachSchemaVersionWithItsSchema(string version, bool withFeed, string loadedVersion, string error)
        {
            string file = SaveSetA(withFeed).File;
            // The saved file always holds SchemaVersion="4.0", so replacing that text sets any
            // version. With null the attribute is removed entirely.
            File.WriteAllText(file, File.ReadAllText(file).Replace("SchemaVersion=\"4.0\"", version == null ? string.Empty : $"SchemaVersion=\"{version}\""));

            if (error == null)
            {
                Assert.Equal(loadedVersion, InstallationsConfiguration.LoadFromFile(file).SchemaVersion);
            }
            else
            {
                // ThrowsAny also accepts derived exception types, and only the start of the
                // message is compared.
                Assert.StartsWith(error, Assert.ThrowsAny<Exception>(() => InstallationsConfiguration.LoadFromFile(file)).Message);
            }
        }

        [Theory]
        [InlineData("7.3.0.12", "7.3.0.12", Restriction.Required, ComparisonOperator.eq, true)]
        [InlineData("7.3.0.12", "7.3.0.13", Restriction.Required, ComparisonOperator.eq, false)]
        [InlineData("7.3.0.12", "7.3.0.13", Restriction.Required, ComparisonOperator.ne, true)]
        [InlineData("7.3.0.12", "7.3.0.12", Restriction.Required, ComparisonOperator.ne, false)]
        [InlineData("8.0.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.gt, true)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.gt, false)]
        [InlineData("7.2.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.lt, true)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.lt, false)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.ge, true)]
        [InlineData("7.2.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.ge, false)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.le, true)]
        [InlineData("7.4.0.0", "7.3.0.0", Restriction.Required, ComparisonOperator.le, false)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.eq, false)]
        [InlineData("7.3.0.1", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.eq, true)]
        [InlineData("7.3.0.1", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.ne, false)]
        [InlineData("7.3.0.1", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.gt, false)]
        [InlineData("7.2.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.lt, false)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.ge, false)]
        [InlineData("7.2.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.ge, true)]
        [InlineData("7.3.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.le, false)]
        [InlineData("7.4.0.0", "7.3.0.0", Restriction.Forbidden, ComparisonOperator.le, true)]
        public void ARestrictionHoldsAsItsComparisonOperatorSays(string installed, string restricted, Restriction restriction, ComparisonOperator comparisonOperator, bool satisfied)
        {
            // Compare yields the comparison of the installed version against the restricted one.
            // IsRestrictionSatisfied then evaluates that result for the restriction and operator.
            Assert.Equal(satisfied, Version.Parse(installed).Compare(Version.Parse(restricted)).IsRestrictionSatisfied(restriction, comparisonOperator));
        }
    }
}
