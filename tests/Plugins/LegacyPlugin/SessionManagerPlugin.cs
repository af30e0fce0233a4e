/*
 * A pair of test plugins for the legacy interface family. SessionManagerPlugin implements only
 * activation beyond the required type, with no dynamic activation and no reset. As in the
 * current-family plugin, an active file next to the assembly is the flag, and InitPlugin, Activate
 * and Deactivate append to calls.txt. Its one product can never start. SupportPlugin provides two
 * support items: one basic, and one that also supports on-demand collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Plugins;
using torneTec.SessionManagerInterfaces.Support;
using IProductPlugin = torneTec.SessionManagerInterfaces.Plugins.IProduct;

namespace LegacyPlugin
{
    /// <summary>
    /// A test plugin of the legacy family with activation only (no dynamic activation, no reset).
    /// It keeps its active state in a file beside it and records each call in calls.txt there.
    /// </summary>
    public class SessionManagerPlugin : torneTec.SessionManagerInterfaces.Plugins.IInstallationSet, IActivate
    {
        /// <summary>
        /// The folder comes from the assembly location, so each copy of the assembly keeps its own
        /// state and call log.
        /// </summary>
        internal static string Folder => Path.GetDirectoryName(typeof(SessionManagerPlugin).Assembly.Location);

        private static string ActiveFile => Path.Combine(Folder, "active");

        /// <summary>
        /// This is private because the support plugin here logs nothing.
        /// </summary>
        private static void Record(string call) => File.AppendAllText(Path.Combine(Folder, "calls.txt"), call + "\n");

        public void InitPlugin(ISessionManager sessionManager) => Record("InitPlugin");

        /// <summary>
        /// Only "TL_Base" yields a product, a new one each call; every other name gives null.
        /// </summary>
        public IProductPlugin GetProduct(string uniqueProductName) => uniqueProductName == "TL_Base" ? new Product() : null;

        /// <summary>
        /// GetInformation and CustomConfigurations give null rather than an empty answer, so a
        /// caller that enumerates CustomConfigurations must check for null first.
        /// </summary>
        public object GetInformation(object query) => null;

        public IEnumerable<ICustomConfigurator> CustomConfigurations => null;

        public bool IsActive => File.Exists(ActiveFile);

        public IEnumerable<string> FileAssociations => new[] { ".tl" };

        /// <summary>
        /// StartMenuEntry is true here but false in the current-family plugin, so the two plugins
        /// cover both values.
        /// </summary>
        public bool StartMenuEntry => true;

        /// <summary>
        /// This is null rather than an empty sequence, so a caller must check before enumerating.
        /// </summary>
        public IEnumerable<string> DefaultAutomationServer => null;

        public bool CanUserDeactivate => true;

        public void Activate()
        {
            Record("Activate");
            // Only the existence of the file counts; a later Deactivate deletes it, and deleting a
            // missing file does not throw.
            File.WriteAllText(ActiveFile, string.Empty);
        }

        public void Deactivate()
        {
            Record("Deactivate");
            File.Delete(ActiveFile);
        }

        /// <summary>
        /// The product implements the plugin product plus both startup interfaces, so one object
        /// answers the start question and the extra keyed lookups.
        /// </summary>
        private class Product : IProductPlugin, IProductStartupInfo, IProductStartupAdditonalInfo
        {
            public bool IsRunning => false;

            public IProductStartupInfo CanStart => this;

            public object GetInformation(object query) => null;

            /// <summary>
            /// This is explicit because the CanStart property above has the same name with another
            /// type. It is always false, whatever the active state, so every start is rejected with
            /// the reason below.
            /// </summary>
            bool IProductStartupInfo.CanStart => false;

            public string StartupRejectionReason => "No licence for the code generator.";

            public IEnumerable<object> AvailableKeys => new object[] { "LicenseServer" };

            /// <summary>
            /// Any key returns "localhost", including keys not in AvailableKeys.
            /// </summary>
            public object GetInfoItem(object key) => "localhost";
        }
    }

    public class SupportPlugin : ISupportPlugin
    {
        /// <summary>
        /// New items are created on each access. If CollectNow is called on an item from one read,
        /// the next read of this property yields a fresh CollectedInformation whose IsCollected is
        /// false again.
        /// </summary>
        public IEnumerable<ISupportInformation> SupportInformationList => new ISupportInformation[] { new Information(), new CollectedInformation() };

        /// <summary>
        /// This is null rather than an empty sequence, so callers must check it before enumerating.
        /// </summary>
        public IEnumerable<SupportCategory> ExcludedCategories => null;

        public bool CollectableWhenInactive => false;

        /// <summary>
        /// Every product is relevant, while CollectableWhenInactive false means nothing is
        /// collectable while the set is inactive.
        /// </summary>
        public bool GetSupportRelevance(torneTec.SessionManagerInterfaces.IProduct product) => true;

        /// <summary>
        /// Initialize ignores both arguments and records nothing, unlike the current-family support
        /// plugin.
        /// </summary>
        public void Initialize(torneTec.SessionManagerInterfaces.IInstallationSet currentInstallationSet, IServiceProvider supportServices)
        {
        }

        /// <summary>
        /// The category is a cast number, the item has no files, and it is ranked as basic
        /// information.
        /// </summary>
        private class Information : ISupportInformation, ISupportInformationRanking
        {
            public SupportCategory Category => (SupportCategory)3;

            public IEnumerable<string> Files => new string[0];

            public string DisplayName => "Code generator options";

            public string Documentation => string.Empty;

            public string DisplayRepresentation => "options";

            public string XMLRepresentation => "<Options />";

            public bool IsBasicInformation => true;
        }

        /// <summary>
        /// CollectedInformation inherits all of Information's data, IsBasicInformation included,
        /// and adds collection. IsCollected starts false, and CollectNow sets it true with no way
        /// back.
        /// </summary>
        private class CollectedInformation : Information, ICollectSupportInformation
        {
            public bool IsCollected { get; private set; }

            public void CollectNow() => this.IsCollected = true;
        }
    }
}
