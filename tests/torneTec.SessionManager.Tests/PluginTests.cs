/*
 * Tests how an installation set loads a SessionManagerPlugin.dll copied into a temporary
 * installation, and how it answers product startup, activation, support-information and
 * write-access questions through it. Each test copies a test installation, adds a current- or
 * legacy-family plugin, then builds either a manager restricted to that root or an
 * InstallationSetServer over several roots. Write access is static process state in
 * PreconditionRequest: once TryGainWriteAccess succeeds, the lock stays for the process. Tests
 * that need it absent therefore go through WithoutWriteAccess. The assembly attribute in
 * TestInstallations turns off parallel test runs, so no two tests touch that shared flag at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Support;
using Xunit;
using LegacyInterfaces = torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Ids of the SetA and SetB test installations; CanStartProduct uses them to pick the
        /// installation set.
        /// </summary>
        private const string SetAGuid = "6F1C2A3E-0B7D-4C55-9A61-2F4E8D9B0A11";
        private const string SetBGuid = "0D3B5E77-41A2-4F0B-8C3E-9E1D7A6B5C42";

        /// <summary>
        /// Assert.Single both returns the set and fails the test when the root yields zero sets or
        /// more than one.
        /// </summary>
        private static IInstallationSet Initialize(string root, out ISessionManager manager)
        {
            manager = SessionManagerFactory.CreateInstance();
            manager.RestrictedInitialize(root);
            return Assert.Single(manager.InstallationSets);
        }

        /// <summary>
        /// Runs the action as a process that does not hold the write lock. The lock, once gained,
        /// is kept for the whole process, so the flag is set back afterwards.
        /// </summary>
        private static void WithoutWriteAccess(Action action)
        {
            // Reflection on a private static field; if the field is renamed, GetField returns null
            // and the next line throws.
            FieldInfo writeAccessPossible = typeof(PreconditionRequest).GetField("writeAccessPossible", BindingFlags.NonPublic | BindingFlags.Static);
            // The current value is kept, not assumed, so a lock gained by an earlier test is still
            // held afterwards.
            object held = writeAccessPossible.GetValue(null);
            writeAccessPossible.SetValue(null, false);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that a failing assertion inside the action cannot leave
                // the flag off for later tests.
                writeAccessPossible.SetValue(null, held);
            }
        }

        [Fact]
        public void CanStartProductAndTheProductStateAnswerWhatThePluginSays()
        {
            string root = TestInstallations.Copy("SetA");
            TestInstallations.AddPlugin(root, "CurrentPlugin");
            IInstallationSet set = Initialize(root, out ISessionManager manager);

            // The refusal and its reason come from the plugin, since the freshly copied set is not
            // active.
            IProductStartupInfo startup = manager.CanStartProduct(SetAGuid, "ControlTool");
            Assert.Equal((false, "The installation is not active."), (startup.CanStart, startup.StartupRejectionReason));
            Assert.True(set.Products.First().IsRunning);
            // Null rather than an exception: the manager was initialized with the SetA root only,
            // so no set has the SetB id.
            Assert.Null(manager.CanStartProduct(SetBGuid, "ControlTool"));

            // The plugin throws for ModelCompare: the product can start and is not running.
            IProduct failing = set.Products.Last();
            Assert.Equal((true, false), (failing.CanStart.CanStart, failing.IsRunning));
        }

        [Fact]
        public void ActivationDeactivationAndResetCallThePluginOnceWriteAccessIsHeld()
        {
            string root = TestInstallations.Copy("SetA");
            string pluginFolder = TestInstallations.AddPlugin(root, "CurrentPlugin");
            IInstallationSet set = Initialize(root, out _);
            Assert.False(set.IsActive);

            // Without the lock, the three changing calls throw before reaching the plugin, and
            // CanActivate reports false.
            WithoutWriteAccess(() =>
            {
                Assert.Contains("not allowed", Assert.Throws<SessionManagerException>(() => set.Activate()).Message);
                Assert.Throws<SessionManagerException>(() => set.Deactivate());
                Assert.Throws<SessionManagerException>(() => set.RestoreToFactorySettings());
                Assert.False(set.CanActivate);
            });

            // From here on the lock is held for the rest of the process.
            Assert.True(PreconditionRequest.TryGainWriteAccess());
            Assert.True(set.CanActivate);
            set.Activate();
            // Once active, CanActivate turns false, while the user may now deactivate.
            Assert.Equal((true, false, true), (set.IsActive, set.CanActivate, set.CanUserDeactivate));
            // The same object serves the legacy interfaces too; the extension method and the
            // Deactivate below go through that family.
            Assert.True(LegacyInterfaces.ExtensionMethods.SupportsActivation((LegacyInterfaces.IInstallationSet)set));
            Assert.Equal(new[] { ".ctl" }, set.FileAssociations);
            ((LegacyInterfaces.IInstallationSet)set).Deactivate();
            Assert.False(set.IsActive);
            set.RestoreToFactorySettings();
            // The plugin writes one line per call it receives into calls.txt. Nothing between
            // InitPlugin and Activate shows that the calls refused without the lock never reached
            // it.
            Assert.Equal("InitPlugin Activate Deactivate Reset", File.ReadAllText(Path.Combine(pluginFolder, "calls.txt")).Replace("\n", " ").Trim());
        }

        [Fact]
        public void ActivatingABrokerDeactivatesTheOtherActiveBroker()
        {
            // Both copies get this edit, so each set carries the UniqueName
            // MASTER_AUTOMATIONBROKER and MajorVersion 15.
            Func<string, string> broker = xml => xml.Replace("UniqueName=\"RCPAndHIL\"", "UniqueName=\"MASTER_AUTOMATIONBROKER\"").Replace("MajorVersion=\"25\"", "MajorVersion=\"15\"");
            string activeRoot = TestInstallations.Copy("SetA", broker);
            // Only the first copy gets an empty file named active in its plugin folder; that is
            // what makes its set start out active.
            File.WriteAllText(Path.Combine(TestInstallations.AddPlugin(activeRoot, "CurrentPlugin"), "active"), string.Empty);
            string otherRoot = TestInstallations.Copy("SetA", broker);
            TestInstallations.AddPlugin(otherRoot, "CurrentPlugin");
            // The server is filled in root order, so index 0 is the active copy and index 1 the
            // other.
            InstallationSetServer server = TestInstallations.CreateServer(activeRoot, otherRoot);
            IInstallationSet active = server.InstallationSets[0];
            IInstallationSet other = server.InstallationSets[1];
            Assert.True(PreconditionRequest.TryGainWriteAccess());

            // Before activating, the other set names exactly the active broker as the set it will
            // deactivate.
            Assert.Same(active, Assert.Single(other.InstallationSetsToDeactivateOnActivate));
            other.Activate();

            Assert.Equal((false, true), (active.IsActive, other.IsActive));
        }

        [Fact]
        public void SupportPluginsOfBothFamiliesHandOutTheirInformation()
        {
            string root = TestInstallations.Copy("SetA");
            TestInstallations.AddPlugin(root, "CurrentPlugin");
            IInstallationSet set = Initialize(root, out _);
            // The set itself exposes its plugin's support side through ISupportPluginAccess.
            ISupportPlugin support = ((ISupportPluginAccess)set).SupportPlugin;
            Assert.Equal(("Control Tool settings", (SupportCategory)1), (Assert.Single(support.SupportInformationList).DisplayName, support.SupportInformationList.Single().Category));
            Assert.True(support.GetSupportRelevance(set.Products.First()));

            string legacyRoot = TestInstallations.Copy("SetB");
            TestInstallations.AddPlugin(legacyRoot, "LegacyPlugin");
            // A SetB copy with the legacy plugin is answered through the same ISupportPlugin
            // interface.
            ISupportPlugin legacySupport = ((ISupportPluginAccess)Initialize(legacyRoot, out _)).SupportPlugin;
            ISupportInformation[] information = legacySupport.SupportInformationList.ToArray();
            // The first legacy entry is basic information and is not collectable; the second is
            // collectable.
            Assert.Equal(("Code generator options", (SupportCategory)3, true), (information[0].DisplayName, information[0].Category, ((ISupportInformationRanking)information[0]).IsBasicInformation));
            ICollectSupportInformation collected = Assert.IsAssignableFrom<ICollectSupportInformation>(information[1]);
            // CollectNow sets IsCollected on the entry it was called on.
            collected.CollectNow();
            Assert.True(collected.IsCollected);
            Assert.Empty(legacySupport.ExcludedCategories);
            Assert.False(information[0] is ICollectSupportInformation);
        }

        [Fact]
        public void ALegacyPluginWithOnlyActivationAndASetWithoutPluginUseTheDefaults()
        {
            // The edit appends two attributes to the element carrying Version="4.4", so neither
            // activation nor restore requires admin rights.
            string legacyRoot = TestInstallations.Copy("SetB", xml => xml.Replace("Version=\"4.4\">", "Version=\"4.4\" ActivationRequiresAdmin=\"false\" RestoreRequiresAdmin=\"false\">"));
            TestInstallations.AddPlugin(legacyRoot, "LegacyPlugin");
            IInstallationSet legacySet = Initialize(legacyRoot, out ISessionManager manager);
            Assert.True(PreconditionRequest.TryGainWriteAccess());

            // The legacy-family CanStartProduct is reached by casting the same manager.
            LegacyInterfaces.IProductStartupInfo startup = ((LegacyInterfaces.ISessionManager)manager).CanStartProduct(SetBGuid, "TL_Base");
            Assert.Equal((false, "No licence for the code generator."), (startup.CanStart, startup.StartupRejectionReason));
            // The legacy startup answer also carries extra named items, read through
            // IProductStartupAdditonalInfo.
            Assert.Equal("localhost", ((LegacyInterfaces.IProductStartupAdditonalInfo)startup).GetInfoItem("LicenseServer"));
            // The legacy plugin offers activation only, so CanRestoreToFactorySettings stays
            // false.
            Assert.Equal((false, true, false), (legacySet.IsActive, legacySet.CanActivate, legacySet.CanRestoreToFactorySettings));
            legacySet.Activate();
            Assert.True(legacySet.IsActive);

            // A set with no plugin falls back to defaults: active, startable with an empty reason,
            // and not activatable.
            IInstallationSet withoutPlugin = Initialize(TestInstallations.Copy("SetB"), out manager);
            IProductStartupInfo dummy = manager.CanStartProduct(SetBGuid, "TL_Base");
            Assert.Equal((true, true, string.Empty, false), (withoutPlugin.IsActive, dummy.CanStart, dummy.StartupRejectionReason, withoutPlugin.CanActivate));
        }

        [Fact]
        public void TheWriteAccessGateRefusesWithoutTheLockAndNamesAConflictingProgram()
        {
            RestrictionItem restriction = null;
            // The lambda assigns the captured restriction, which is read after WithoutWriteAccess
            // returns.
            WithoutWriteAccess(() => Assert.False(PreconditionRequest.Instance.DetermineCurrentInstallationWriteAccess(false, true, out restriction)));
            Assert.Contains("Could not gain permission", restriction.Restriction);

            Assert.True(PreconditionRequest.TryGainWriteAccess());
            Assert.True(PreconditionRequest.Instance.DetermineCurrentInstallationWriteAccess(false, true, out restriction));
            // A copy of /bin/sleep named SystemDesk, in its own temporary folder, gives a running
            // process with that name.
            string program = Path.Combine(Path.GetTempPath(), "smtest_" + Guid.NewGuid().ToString("N"), "SystemDesk");
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            File.Copy("/bin/sleep", program);
            using (Process running = Process.Start(program, "30"))
            {
                try
                {
                    // Holding the lock is not enough: while a process named SystemDesk runs, the
                    // gate refuses and names it.
                    Assert.False(PreconditionRequest.Instance.DetermineCurrentInstallationWriteAccess(false, true, out restriction));
                    Assert.Contains("SystemDesk", restriction.Restriction);
                }
                finally
                {
                    // Killed in finally so the 30-second sleep does not outlive a failing
                    // assertion.
                    running.Kill();
                }
            }
        }
    }
}
