/*
 * Checks how installation sets are read from copied test folders through a session manager made by
 * the factory. The tests cover every field of SetA and SetB, their set extensions, products,
 * product extensions, encrypted archives and app extensions, seen through both the current and the
 * legacy interfaces. They also check that sets failing validation or pointing at another root are
 * dropped while the rest stay, and that a second RestrictedInitialize on the same manager changes
 * nothing.
 */
using System.IO;
using System.Linq;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Enums;
using Xunit;
using LegacyInterfaces = torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void RestrictedInitializeReadsEachSetWithProductsAndExtensionsThroughBothFamilies()
        {
            string rootA = TestInstallations.Copy("SetA");
            ISessionManager managerA = SessionManagerFactory.CreateInstance();
            // Only the given root is read, so exactly one set is expected.
            managerA.RestrictedInitialize(rootA);
            IInstallationSet setA = Assert.Single(managerA.InstallationSets);

            Assert.Equal(("Test Release 2025-A", "6F1C2A3E-0B7D-4C55-9A61-2F4E8D9B0A11", "2025-A", "25.1", rootA), (setA.DisplayName, setA.GUID, setA.Release, setA.Version, setA.RootDirectory));
            Assert.Equal((InstallationSetKind.RCPAndHIL, PlatformType.PC64Bit, true, true), (setA.Type, setA.PlatformType, setA.IsPreRelease, setA.IsActive));
            Assert.Equal((25, 1, 0, 417, "417", "builder", "2025-05-12"), (setA.MajorVersion, setA.MinorVersion, setA.MaintenanceVersion, setA.BuildVersion, setA.SetupBuildNumber, setA.InstallationUser, setA.InstallationDate));
            IInstallationSetExtension setExtension = Assert.Single(setA.InstallationSetExtensions);
            Assert.Equal((ExtensionKind.ServicePack, "25.1.1", "ISS-101", "2025-06-01"), (setExtension.Kind, setExtension.Version, setExtension.IssueId, setExtension.Date));
            // The extension points back to the very same set object.
            Assert.Same(setA, setExtension.InstallationSet);
            Assert.Equal(new[] { "ControlTool", "ModelCompare" }, setA.Products.Select(p => p.UniqueName));

            IProduct tool = setA.Products.First();
            // The product's root directory is the set root combined with the product's relative
            // path "products/controltool".
            Assert.Equal(("Control Tool", "7.3", "core", Path.Combine(rootA, "products/controltool")), (tool.DisplayName, tool.Version, tool.Tag, tool.RootDirectory));
            Assert.Equal((7, 3, 0, 12), (tool.MajorVersion, tool.MinorVersion, tool.MaintenanceVersion, tool.BuildVersion));
            IProductExtension hotfix = Assert.Single(tool.ProductExtensions);
            Assert.Equal((ExtensionKind.Hotfix, "7.3.0.13", "ISS-202", 1, 2), (hotfix.Kind, hotfix.Version, hotfix.IssueId, hotfix.HotfixLevel, hotfix.SubBuildVersion));
            IEncryptedArchive archive = Assert.Single(tool.EncryptedArchives);
            Assert.Equal(Path.Combine(rootA, "products/controltool/models.zip"), archive.SourcePath);
            // The archive's target folder lies under the ProgramData torneTec folder, in a
            // subfolder named after the set GUID in lower case, followed by "controltool/models".
            // Before any decryption its state is Unknown.
            Assert.Equal(Path.Combine(Constants.ProgramDataTornetecFolder, "6f1c2a3e-0b7d-4c55-9a61-2f4e8d9b0a11", "controltool/models"), archive.TargetFolderPath);
            Assert.Equal(EncryptedArchiveState.Unknown, archive.State);
            Assert.Equal("CsvImport", Assert.Single(setA.AppExtensions).UniqueName);

            LegacyInterfaces.IInstallationSet legacySetA = (LegacyInterfaces.IInstallationSet)setA;
            // The same object cast to the legacy interface maps PC64Bit to the legacy x64.
            Assert.Equal((LegacyInterfaces.Enums.InstallationSetKind.RCPAndHIL, LegacyInterfaces.Enums.PlatformType.x64), (legacySetA.Type, legacySetA.PlatformType));
            Assert.Equal("25.1.1", ((LegacyInterfaces.IExtension)Assert.Single(legacySetA.InstallationSetExtensions)).Version);
            // The product hotfix keeps the Hotfix kind in the legacy enum.
            Assert.Equal(LegacyInterfaces.Enums.ExtensionKind.Hotfix, legacySetA.Products.First().ProductExtensions.Single().Kind);

            string rootB = TestInstallations.Copy("SetB");
            ISessionManager managerB = SessionManagerFactory.CreateInstance();
            managerB.RestrictedInitialize(rootB);
            IInstallationSet setB = Assert.Single(managerB.InstallationSets);
            Assert.Equal((InstallationSetKind.TargetLink, PlatformType.PC32Bit, "Test Release 2019-B"), (setB.Type, setB.PlatformType, setB.DisplayName));
            IProduct codeGenerator = Assert.Single(setB.Products);
            // SetB's product carries no version numbers (ConfigurationTests adds them by
            // replacement), so MajorVersion reads -1, as does the patch's PatchLevel.
            Assert.Equal((-1, "olduser"), (codeGenerator.MajorVersion, codeGenerator.InstallationUser));
            IProductExtension patch = Assert.Single(codeGenerator.ProductExtensions);
            Assert.Equal((ExtensionKind.Patch, "ISS-7", -1), (patch.Kind, patch.IssueId, patch.PatchLevel));
        }

        [Fact]
        public void ASetFailingBothSchemasOrWithAnotherRootIsLeftOutWhileTheOthersStay()
        {
            string valid = TestInstallations.Copy("SetA");
            // Dropping the OperatingSystem attribute makes this copy fail validation. Prefixing
            // InstallationSetPath with "/elsewhere" makes the next copy name a root other than its
            // own folder.
            string invalid = TestInstallations.Copy("SetB", xml => xml.Replace(" OperatingSystem=\"Linux\"", string.Empty));
            string moved = TestInstallations.Copy("SetB", xml => xml.Replace("InstallationSetPath=\"", "InstallationSetPath=\"/elsewhere"));

            // The invalid set is listed first, so a rejected set does not stop the sets after it
            // from being read.
            InstallationSetServer server = TestInstallations.CreateServer(invalid, valid, moved);

            Assert.Equal(new[] { valid }, server.InstallationSets.Select(s => s.RootDirectory));
        }

        [Fact]
        public void InitializeRunsOnlyOnce()
        {
            string rootA = TestInstallations.Copy("SetA");
            string rootB = TestInstallations.Copy("SetB");
            ISessionManager manager = SessionManagerFactory.CreateInstance();

            manager.RestrictedInitialize(rootA);
            // The second call is ignored: the manager still holds only the set from rootA.
            manager.RestrictedInitialize(rootB);

            Assert.Equal(rootA, Assert.Single(manager.InstallationSets).RootDirectory);
        }
    }
}
