using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.SessionManager.Tests
{
    /// <summary>
    /// Hand-made installations for the tests: each is copied from Data/Installations to a new
    /// temporary folder, with its InstallationSetPath pointed at the copy.
    /// </summary>
    internal static class TestInstallations
    {
        internal static string Copy(string name, Func<string, string> editXml = null)
        {
            string root = Path.Combine(Path.GetTempPath(), "smtest_" + Guid.NewGuid().ToString("N"), name);
            CopyDirectory(Path.Combine(AppContext.BaseDirectory, "Data", "Installations", name), root);
            string xmlPath = Path.Combine(root, "installationset", "info", "InstallationSetInstance.xml");
            string xml = File.ReadAllText(xmlPath).Replace($"tests/torneTec.SessionManager.Tests/Data/Installations/{name}", root);
            File.WriteAllText(xmlPath, editXml == null ? xml : editXml(xml));
            return root;
        }

        /// <summary>
        /// Puts a test plugin assembly (CurrentPlugin or LegacyPlugin) into the installation as
        /// its SessionManagerPlugin.dll.
        /// </summary>
        internal static string AddPlugin(string root, string plugin)
        {
            string pluginFolder = Path.Combine(root, "installationset", "sessionmanagerplugins");
            Directory.CreateDirectory(pluginFolder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, plugin + ".dll"), Path.Combine(pluginFolder, "SessionManagerPlugin.dll"));
            return pluginFolder;
        }

        internal static InstallationSetServer CreateServer(params string[] roots)
        {
            InstallationSetServer server = InstallationSetServer.CreateInstance(false);
            server.InitializeForTest(new RootsProvider(roots));
            return server;
        }

        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }

            foreach (string directory in Directory.GetDirectories(source))
            {
                CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
            }
        }

        /// <summary>
        /// Fills the server with the installations at the given roots, one content provider each,
        /// as the program's own provider does for each root it finds.
        /// </summary>
        private class RootsProvider : InternalInterfaces.IInstallationSetServerContentProvider
        {
            private readonly string[] roots;

            internal RootsProvider(string[] roots)
            {
                this.roots = roots;
            }

            public void FillInstallationSetServer(InstallationSetServer installationSetServer)
            {
                foreach (string root in this.roots)
                {
                    ((InternalInterfaces.IInstallationSetServerContentProvider)new ContentProvider.InstallationSetServerContentProvider(root)).FillInstallationSetServer(installationSetServer);
                }
            }
        }
    }
}
