/*
 * A pair of test plugins for the current interface family. SessionManagerPlugin treats the
 * existence of a file named active next to the assembly as its active flag. InitPlugin, Activate,
 * Deactivate and Reset each append a line to calls.txt in the same folder, so a test can check
 * both the state and the order of calls from disk. The products it hands out read that flag on
 * each access, so their startup verdict follows Activate and Deactivate. SupportPlugin offers
 * itself as its only support item and logs Initialize through the same calls file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.SessionManager.Interfaces.Support;
using IProductPlugin = torneTec.SessionManager.Interfaces.Plugins.IProduct;

namespace CurrentPlugin
{
    /// <summary>
    /// A test plugin of the current family. It keeps its active state in a file beside it and
    /// records each call in calls.txt there.
    /// </summary>
    public class SessionManagerPlugin : torneTec.SessionManager.Interfaces.Plugins.IInstallationSet, IActivate, IActivateDynamic, IRestoreToFactorySettings
    {
        /// <summary>
        /// The folder is recomputed from the assembly location on each access, so each copy of the
        /// assembly in its own folder keeps its own state and call log.
        /// </summary>
        internal static string Folder => Path.GetDirectoryName(typeof(SessionManagerPlugin).Assembly.Location);

        private static string ActiveFile => Path.Combine(Folder, "active");

        /// <summary>
        /// This is internal so SupportPlugin can log too. AppendAllText creates calls.txt when it
        /// is missing, and each call adds one line ending in "\n".
        /// </summary>
        internal static void Record(string call) => File.AppendAllText(Path.Combine(Folder, "calls.txt"), call + "\n");

        public void InitPlugin(ISessionManager sessionManager) => Record("InitPlugin");

        public IProductPlugin GetProduct(string uniqueProductName)
        {
            // Only "ModelCompare" throws. Any other name, unknown names included, gets a new
            // Product each call.
            if (uniqueProductName == "ModelCompare")
            {
                throw new InvalidOperationException("The plugin fails for ModelCompare.");
            }

            return new Product(this);
        }

        /// <summary>
        /// The flag is read from disk on each access, so the state survives new plugin instances
        /// and restarts.
        /// </summary>
        public bool IsActive => File.Exists(ActiveFile);

        public IEnumerable<string> FileAssociations => new[] { ".ctl" };

        public bool StartMenuEntry => false;

        public IEnumerable<string> DefaultAutomationServer => new[] { "ControlTool.Application" };

        public bool CanUserDeactivate => true;

        public void Activate()
        {
            Record("Activate");
            // Only the existence of the file counts, so an empty file is enough.
            File.WriteAllText(ActiveFile, string.Empty);
        }

        public void Deactivate()
        {
            Record("Deactivate");
            // File.Delete does not throw when the file is already gone, so a second Deactivate
            // succeeds.
            File.Delete(ActiveFile);
        }

        /// <summary>
        /// Both answers are true regardless of the current state.
        /// </summary>
        public bool CanActivate() => true;

        public bool CanDeactivate() => true;

        /// <summary>
        /// Reset only records the call; it leaves the active file alone, so activation survives a
        /// reset.
        /// </summary>
        public void Reset() => Record("Reset");

        private class Product : IProductPlugin, IProductStartupInfo
        {
            private readonly SessionManagerPlugin owner;

            internal Product(SessionManagerPlugin owner)
            {
                this.owner = owner;
            }

            public bool IsRunning => true;

            public IProductStartupInfo CanStart => this;

            /// <summary>
            /// This is explicit because the public CanStart above has the same name with another
            /// type. Example: with no active file it gives false and the reason "The installation
            /// is not active."; after Activate it gives true and an empty reason.
            /// </summary>
            bool IProductStartupInfo.CanStart => this.owner.IsActive;

            /// <summary>
            /// This reads the active file separately from CanStart, so the two can disagree if the
            /// file changes between the reads.
            /// </summary>
            public string StartupRejectionReason => this.owner.IsActive ? string.Empty : "The installation is not active.";
        }
    }

    public class SupportPlugin : ISupportPlugin, ISupportInformation
    {
        /// <summary>
        /// SupportPlugin returns itself as its single item, wrapped in a new array on each access.
        /// </summary>
        public IEnumerable<ISupportInformation> SupportInformationList => new[] { this };

        /// <summary>
        /// The excluded category is a number cast to SupportCategory, since the enum has no named
        /// members to use.
        /// </summary>
        public IEnumerable<SupportCategory> ExcludedCategories => new[] { (SupportCategory)2 };

        public bool CollectableWhenInactive => true;

        /// <summary>
        /// The match is exact and case-sensitive, so only a product whose UniqueName is exactly
        /// "ControlTool" is relevant.
        /// </summary>
        public bool GetSupportRelevance(torneTec.SessionManager.Interfaces.IProduct product) => product.UniqueName == "ControlTool";

        /// <summary>
        /// The set's GUID is written into the log line, so a test can tell which installation set
        /// the support plugin was initialized for.
        /// </summary>
        public void Initialize(torneTec.SessionManager.Interfaces.IInstallationSet currentInstallationSet, IServiceProvider supportServices) => SessionManagerPlugin.Record("Initialize " + currentInstallationSet.GUID);

        public SupportCategory Category => (SupportCategory)1;

        public IEnumerable<string> Files => new[] { "controltool.log" };

        public string DisplayName => "Control Tool settings";

        public string Documentation => "The settings of the Control Tool.";

        public string DisplayRepresentation => "settings";

        public string XMLRepresentation => "<Settings />";
    }
}
