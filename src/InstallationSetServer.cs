/*
 * Holds the process-wide list of InstallationSet objects and exposes it through two parallel
 * families of explicit interface implementations, one under SessionManagerInterfaces and one
 * unqualified, which both delegate to the same internal members. The static Instance property
 * lazily builds the object through CreateInstance, whose constructor hooks AppDomain assembly
 * resolution, and then calls DoInitialize, which fills installationSets once through an
 * InstallationSetServerContentProvider, guarded by the initialized flag. While
 * CurrentPluginDirectory is set, assembly loads the domain cannot satisfy are looked up in that
 * directory. The initialized flag is shared state: the app-extension queries return empty results
 * until it is set, whereas GetProductConfigPath initializes on demand before walking every set and
 * product to build a semicolon-separated folder list. GetService hands out service objects by
 * requested interface type, and Dispose detaches the resolve handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Internal;
using torneTec.SessionManager.Interfaces.Services;
using torneTec.SessionManager.Services;
using torneTec.SessionManager.LegacyHelper.NetStandard;
using torneTec.SessionManager.Misc;
using torneTec.SessionManager.ContentProvider;

namespace torneTec.SessionManager
{
    public class InstallationSetServer : ISessionManager, SessionManagerInterfaces.ISessionManager, IMatlabIntegrationSupport, SessionManagerInterfaces.Internal.IMatlabIntegrationSupport, IServiceProvider, IAppExtensionQuery, SessionManagerInterfaces.IAppExtensionQuery, IDisposable
    {
        /// <summary>
        /// Read only in DoInitialize: when true, every installation set loaded during
        /// initialization also gets its plugin loaded right away. Changing it after DoInitialize
        /// has run does not affect that server.
        /// </summary>
        internal static bool ForceLoadPlugins { get; set; }
        /// <summary>
        /// Live list filled by the content provider during Initialize and returned unchanged by
        /// InstallationSets and both interface InstallationSets properties, so callers see later
        /// removals made through RemoveInstallationSet.
        /// </summary>
        private List<InstallationSet> installationSets = new List<InstallationSet> ();

        internal List<InstallationSet> InstallationSets
        {
            get
            {
                return installationSets;
            }
        }
        /// <summary>
        /// Set only after a content provider has filled the list without throwing; it makes
        /// Initialize and InitializeForTest fill the list at most once and gates every
        /// app-extension query.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Assigned only by CreateInstance, which overwrites it on every call; constructing the
        /// class with new elsewhere leaves it untouched.
        /// </summary>
        private static InstallationSetServer instance;

        /// <summary>
        /// Gets the installation set server instance.
        /// </summary>
        internal static InstallationSetServer Instance
        {
            get
            {
                // First access creates and initializes the singleton. If initialization throws,
                // the field already holds the new object, so the next read returns that
                // uninitialized object instead of retrying.
                if (instance == null)
                {
                    CreateInstance(true);
                }
                return instance;
            }
        }

        /// <summary>
        /// Determines if the singleton instance exists.
        /// </summary>
        internal static bool InstanceExists
        {
            get
            {
                return (instance != null);
            }
        }

        /// <summary>
        /// Each construction subscribes its own resolve handler. A second object is refused only
        /// when an instance already exists and the app domain's friendly name is one of the two
        /// listed values; in any other process a second construction succeeds.
        /// </summary>
        public InstallationSetServer()
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", ".ctor");
            // Log call stack to find out whether a second instance was created from InstallationManager outside of factory method
            SessionManagerLogging.WriteInfoLogEntry(new System.Diagnostics.StackTrace().ToString());
            // InstanceExists turns true only once CreateInstance has stored an object, so the very
            // first CreateInstance call never reaches the throw.
            if (InstanceExists)
            {
                string friendlyName = System.AppDomain.CurrentDomain.FriendlyName;
                if (friendlyName == "InstallationManager" || friendlyName == "InstallationManager.Console")
                {
                    // It is not allowed to create a second installation set server instance in the InstallationManager.
                    // Throw exception to forbid this.
                    SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "InstallationSetServer.Instance has already been set. It is not allowed to create a second InstallationSetServer instance in InstallationManager application. An exception will now be thrown.", ".ctor");
                    throw new Exception("It is not allowed to create a second InstallationSetServer instance in InstallationManager application.");
                }
            }
            // The handler is an instance method, so the AppDomain event keeps this object
            // reachable until Dispose removes it.
            System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomainAssemblyResolve);
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", ".ctor");
        }

        /// <summary>
        /// The field is assigned before DoInitialize runs, so any read of Instance reached during
        /// initialization returns this object instead of entering CreateInstance again. Passing
        /// false yields an empty, uninitialized server that InitializeForTest or Initialize can
        /// fill later.
        /// </summary>
        internal static InstallationSetServer CreateInstance(bool initialize)
        {
            instance = new InstallationSetServer();
            if (initialize)
            {
                instance.DoInitialize();
            }
            return instance;
        }

        /// <summary>
        /// Calls Dispose(false), which only marks the object disposed; while the resolve handler is
        /// still subscribed the object stays reachable, so this runs only after detaching or at
        /// process teardown.
        /// </summary>
        ~InstallationSetServer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Initialize is called with no root path, so the provider receives null; plugin loading
        /// has to come afterwards because it walks the list that Initialize fills.
        /// </summary>
        private void DoInitialize()
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", "DoInitialize");
            this.Initialize();
            if (ForceLoadPlugins)
            {
                foreach (InstallationSet installationSet in this.InstallationSets)
                {
                    installationSet.EnsureInstallationSetPluginLoaded();
                }
            }
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", "DoInitialize");
        }

        /// <summary>
        /// installationSetRootPath goes straight to the content provider; the parameterless
        /// interface Initialize calls pass null. Once initialized, later calls return at once and
        /// ignore any new root path, so RestrictedInitialize after a normal initialization has no
        /// effect.
        /// </summary>
        internal void Initialize(string installationSetRootPath = null)
        {
            try
            {
                if(!this.initialized)
                {
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.Initialize: Start.");
                    InternalInterfaces.IInstallationSetServerContentProvider installationSetServerContentProvider = new SessionManager.ContentProvider.InstallationSetServerContentProvider(installationSetRootPath);
                    // The provider writes into this object. initialized is set only after
                    // FillInstallationSetServer returns, so if it throws the flag stays false and
                    // a later call tries again.
                    installationSetServerContentProvider.FillInstallationSetServer(this);
                    this.initialized = true;
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.Initialize: End.");
                }
            }
            catch(Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred in method torneTec.SessionManager.InstallationSetServer.Initialize.", ex);
                // The bare throw rethrows the same exception with its stack trace after logging,
                // so callers such as Instance or the interface Initialize methods still see the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Same run-once rule as Initialize but with a caller-supplied provider, so a test can fill
        /// the list without the provider built in Initialize. A null provider is logged and the
        /// method returns without throwing and without writing the End log entry.
        /// </summary>
        internal void InitializeForTest(InternalInterfaces.IInstallationSetServerContentProvider installationSetServerContentProvider)
        {
            SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.InitializeForTest: Start.");
            try
            {
                if(installationSetServerContentProvider == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Error in method torneTec.SessionManager.InstallationSetServer.InitializeForTest: The specified parameter installationSetServerContentProvider must not be null.");
                    return;
                }
                // An already initialized server ignores the supplied provider entirely.
                if(!initialized)
                {
                    installationSetServerContentProvider.FillInstallationSetServer(this);
                    initialized = true;
                }
            }
            catch(Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred in method torneTec.SessionManager.InstallationSetServer.InitializeForTest.", ex);
                throw;
            }
            SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.InitializeForTest: End.");
        }

        /// <summary>
        /// Makes Dispose idempotent: only the first call detaches the handler, later calls do
        /// nothing.
        /// </summary>
        private bool disposed = false;

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            // Detaching has already happened in Dispose(true), so the finalizer has nothing left
            // to do and is suppressed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Removing a freshly created delegate works because delegates compare equal by
                    // target and method, so this detaches the handler added in the constructor.
                    AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomainAssemblyResolve);
                }
                this.disposed = true;
            }
        }
        
        /// <summary>
        /// Assembly names this server is currently resolving; together with the lock it stops a
        /// resolve request for one name from recursing into itself.
        /// </summary>
        private List<string> unansweredRequests = new List<string>();

        private string currentPluginDirectory;

        /// <summary>
        /// Directory searched by the resolve handler. The value current at the moment a request
        /// arrives is used; null makes the handler return null for every request.
        /// </summary>
        internal string CurrentPluginDirectory
        {
            set { this.currentPluginDirectory = value; }
            get { return this.currentPluginDirectory; }
        }

        /// <summary>
        /// Guards unansweredRequests and serializes resolution across threads; other threads wait
        /// while one request is being resolved.
        /// </summary>
        private object lockObject = new object();


        /// <summary>
        /// Returning null tells the runtime this handler cannot supply the assembly. The lock is a
        /// Monitor, which the same thread may re-enter: if ResolveInDirectory triggers another
        /// resolve for the same name on this thread, the nested call finds the name already listed
        /// and returns null instead of recursing. Example: a request for A adds A, a nested request
        /// for A gets null, and A is removed when the outer call finishes.
        /// </summary>
        private Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Avoid deadlock
            lock (this.lockObject)
            {
                if (this.unansweredRequests.Contains(args.Name))
                {
                    return null;
                }
                Assembly assembly = null;
                this.unansweredRequests.Add(args.Name);
                if (this.CurrentPluginDirectory != null)
                {
                    assembly = AssemblyResolve.ResolveInDirectory(this.CurrentPluginDirectory, args);
                }
                // The name is removed whether or not an assembly was found, so a later request for
                // it is attempted again.
                this.unansweredRequests.Remove(args.Name);
                return assembly;
            }
        }

        /// <summary>
        /// Removes only the first equal entry; an object not in the list leaves it unchanged.
        /// </summary>
        internal void RemoveInstallationSet(InstallationSet toBeRemoved)
        {
            if (this.installationSets.Contains(toBeRemoved))
            {
                this.installationSets.Remove(toBeRemoved);
            }
        }

        #region ISessionManager Members

        /// <summary>
        /// Both Initialize variants of this interface forward to the internal run-once Initialize,
        /// the restricted one passing its directory as the root path.
        /// </summary>
        void SessionManagerInterfaces.ISessionManager.Initialize()
        {
            this.Initialize();
        }

        void SessionManagerInterfaces.ISessionManager.RestrictedInitialize(string installationSetRootDirectory)
        {
            this.Initialize(installationSetRootDirectory);
        }

        /// <summary>
        /// Returns the live list itself; List of InstallationSet converts to the interface sequence
        /// through IEnumerable covariance, so no copy is made.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IInstallationSet> SessionManagerInterfaces.ISessionManager.InstallationSets
        {
            get 
            {
                return this.InstallationSets;
            }
        }
        
        /// <summary>
        /// Flattens the products of every set whose Guid equals installationSetGuid (ordinal,
        /// case-sensitive) and keeps those whose UniqueName equals productName. The loop reads
        /// CanStart for every match and keeps overwriting result, so the last match wins and no
        /// match gives null. Example: two sets sharing a Guid that both hold the product yield the
        /// CanStart value from the later set in list order.
        /// </summary>
        SessionManagerInterfaces.IProductStartupInfo SessionManagerInterfaces.ISessionManager.CanStartProduct(string installationSetGuid, string productName)
        {
            SessionManagerInterfaces.IProductStartupInfo result = null;
            foreach (SessionManagerInterfaces.IProductStartupInfo psi in
                from set in this.installationSets
                where set.Guid == installationSetGuid
                from product in set.Products
                where product.UniqueName == productName
                select product.CanStart)
            {
                result = psi;
            }
            return result;
        }

        /// <summary>
        /// Callers get null here, not an empty sequence, so enumeration needs a null check.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IDongle> SessionManagerInterfaces.ISessionManager.Dongles
        {
            get
            {
                return null;
            }
        }

        void SessionManagerInterfaces.ISessionManager.RefreshLicenseInformation()
        {
        }

        void SessionManagerInterfaces.ISessionManager.RefreshDongleInformation()
        {
            SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "Dongle functionality is no more supported by InstallationSetServer. This method does nothing and exists only to avoid interface changes.", "RefreshDongleInformation");
        }

        bool SessionManagerInterfaces.ISessionManager.ReadingDongleInfoFailed
        {
            get
            {
                SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "Dongle functionality is no more supported by InstallationSetServer. This property always returns true.", "ReadingDongleInfoFailed");
                return true;
            }
        }

        /// <summary>
        /// Forwards through a cast to the unqualified IMatlabIntegrationSupport, so both interfaces
        /// share the single implementation further below.
        /// </summary>
        string SessionManagerInterfaces.Internal.IMatlabIntegrationSupport.GetProductConfigPath(string matlabRootPath)
        {
            return ((IMatlabIntegrationSupport)this).GetProductConfigPath(matlabRootPath);
        }

        /// <summary>
        /// Before initialization this returns an empty list rather than null and does not trigger
        /// initialization, unlike GetProductConfigPath. Each call builds a fresh AppExtensionQuery;
        /// every query method below follows this pattern for both interface families.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAllAppExtensions()
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAllAppExtensions();
            }
            return result;
        }

        /// <summary>
        /// Name and version are passed through unchecked; any filtering rule lives in
        /// AppExtensionQuery.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensions(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensions(extensionName, extensionVersion);
            }
            return result;
        }

        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensions(string extensionName)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensions(extensionName);
            }
            return result;
        }

        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensionsCompatibleWithApplication(string appName, Version appVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsCompatibleWithApplication(appName, appVersion);
            }
            return result;
        }

        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensionsForApplicationNeglectAppVersion(string appName)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsForApplicationNeglectAppVersion(appName);
            }
            return result;
        }

        /// <summary>
        /// Both limits are passed on as given; how they bound the range is decided by
        /// AppExtensionQuery.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensionsFromVersionToVersion(string extensionName, Version extensionVersionLowerLimit, Version extensionVersionUpperLimit)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsFromVersionToVersion(extensionName, extensionVersionLowerLimit, extensionVersionUpperLimit);
            }
            return result;
        }

        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensionsWithVersionGreaterEqualThan(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsWithVersionGreaterEqualThan(extensionName, extensionVersion);
            }
            return result;
        }

        IEnumerable<SessionManagerInterfaces.IAppExtension> SessionManagerInterfaces.IAppExtensionQuery.GetAppExtensionsWithVersionGreaterThan(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsWithVersionGreaterThan(extensionName, extensionVersion);
            }
            return result;
        }

        #endregion ISessionManager Members

        /// <summary>
        /// The unqualified ISessionManager members mirror the SessionManagerInterfaces ones above
        /// and act on the same list and initialized flag.
        /// </summary>
        void ISessionManager.Initialize()
        {
            this.Initialize();
        }

        void ISessionManager.RestrictedInitialize(string installationSetRootDirectory)
        {
            this.Initialize(installationSetRootDirectory);
        }

        IEnumerable<IInstallationSet> ISessionManager.InstallationSets
        {
            get
            {
                return this.InstallationSets;
            }
        }

        /// <summary>
        /// Same last-match-wins search as the SessionManagerInterfaces version, typed for the
        /// unqualified interfaces; null when nothing matches.
        /// </summary>
        IProductStartupInfo ISessionManager.CanStartProduct(string installationSetGuid, string productName)
        {
            IProductStartupInfo result = null;
            foreach (IProductStartupInfo psi in
                from set in this.installationSets
                where set.Guid == installationSetGuid
                from product in set.Products
                where product.UniqueName == productName
                select product.CanStart)
            {
                result = psi;
            }
            return result;
        }

        /// <summary>
        /// Gets the product config path of the installed products matching the specified Matlab root path.
        /// </summary>
        /// <param name="matlabRootPath">Matlab root path.</param>
        /// <returns>Semicolon-separated product config paths, or empty string if no product config paths exist.</returns>
        /// <remarks>
        /// In contrast to many other methods of the SessionManager, this method never throws an exception. Exceptions while processing individual instllation sets and products are typically suppressed wile exceptions happening while initializing general infrateructure are logged returning an empty string.
        /// </remarks>
        string IMatlabIntegrationSupport.GetProductConfigPath(string matlabRootPath)
        {
            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start. Matlab root path: {matlabRootPath}");
            SessionManagerLogging.WriteInfoLogEntry(Environment.Is64BitProcess ? "Method is executed in a 64 bit process." : "Method is executed in a 32 bit process.");
            // result starts empty and is only replaced once the integration info reports proper
            // initialization, so that failure is logged and yields an empty string.
            string result = string.Empty;

            try
            {
                List<string> integrateFolderList = new List<string>();
                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start creating InstallServiceProvider.");
                torneTec.Common.Matlab.InstallServiceProvider provider = new torneTec.Common.Matlab.InstallServiceProvider();
                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End creating InstallServiceProvider.");

                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start creating IMatlabIntegrationInfo.");
                torneTec.Common.Matlab.IMatlabIntegrationInfo info = provider.CreateMatlabIntegrationInfo();
                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End creating IMatlabIntegrationInfo.");

                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start initializing IMatlabIntegrationInfo.");
                info.InitializeForReadAccess();
                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End initializing IMatlabIntegrationInfo.");

                // IsProperlyInitialized reports failure through its out values; in that case the
                // whole collection step is skipped.
                if (!info.IsProperlyInitialized(out torneTec.Common.Matlab.MatlabIntegrationErrorCode errorCode, out string errorMessage))
                {
                    SessionManagerLogging.WriteErrorLogEntry(
                            $"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: " +
                            $"IMatlabIntegrationInfo is not properly initialized. Method IMatlabIntegrationInfo.IsProperlyInitialized returned false and in addition the following values: errorCode={errorCode}, errorMessage={errorMessage}.");
                }
                else
                {
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: IMatlabIntegrationInfo has been properly initialized.");
                    SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start creating IInstallService.");
                    torneTec.Common.Matlab.IInstallService installService = provider.CreateInstallService(matlabRootPath);
                    SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End creating IInstallService.");
                    // Bitness is read once from the install service for matlabRootPath and then
                    // chooses between the x64 and x86 config paths of every product.
                    bool using64BitMatlab = installService.IsNative64Bit;
                    // Unlike the app-extension queries, this method fills the list itself when
                    // needed. A failure in Initialize escapes to the outer catch and ends in an
                    // empty string.
                    if (!this.initialized)
                    {
                        SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start initializing InstallationSetServer.");
                        this.Initialize();
                        SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End initializing InstallationSetServer.");
                    }
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start iterating over all InstallationSets.");

                    // Each set has its own try, so an exception skips only the rest of that set;
                    // folders it added before failing stay in the list.
                    foreach (InstallationSet installationSet in this.InstallationSets)
                    {
                        try
                        {
                            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start processing InstallationSet '{installationSet.RootDirectory}'.");
                            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start calling property IInstallationSet.IsActive.");
                            // The cast reaches the explicit interface implementation of IsActive
                            // on the set.
                            bool isActive = ((SessionManager.Interfaces.IInstallationSet)installationSet).IsActive;
                            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End calling property IInstallationSet.IsActive.");
                            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Property IInstallationSet.IsActive returned '{isActive}'.");

                            // An inactive set still counts when its kind, looked up by
                            // installationSet.Type, supports config paths for inactive
                            // installations; active sets skip this lookup.
                            bool supportsMatlabConfigPathsForInactiveInstallations = false;
                            if(!isActive)
                            {
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start calling InstallationSetKindInfo.SupportsMatlabConfigPathsForInactiveInstallations.");
                                supportsMatlabConfigPathsForInactiveInstallations = InstallationSetKindInfo.SupportsMatlabConfigPathsForInactiveInstallations(installationSet.Type);
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End calling InstallationSetKindInfo.SupportsMatlabConfigPathsForInactiveInstallations.");
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: InstallationSetKindInfo.SupportsMatlabConfigPathsForInactiveInstallations returned '{supportsMatlabConfigPathsForInactiveInstallations}'.");
                            }

                            if (isActive || supportsMatlabConfigPathsForInactiveInstallations)
                            {
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start calling IMatlabIntegrationInfo.IsIntegrated.");
                                // Only sets integrated with this particular root path contribute,
                                // and integration is checked per set root directory, not per
                                // product.
                                bool isIntegrated = info.IsIntegrated(installationSet.RootDirectory, matlabRootPath);
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End calling IMatlabIntegrationInfo.IsIntegrated.");
                                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: IMatlabIntegrationInfo.IsIntegrated returned '{isIntegrated}'.");

                                if (isIntegrated)
                                {
                                    foreach (SessionManager.Product product in installationSet.Products)
                                    {
                                        SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start processing Product '{product.RootDirectory}'.");
                                        SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: Start calling IProduct.DependsOnMatlab.");
                                        bool dependsOnMatlab = ((SessionManager.Interfaces.IProduct)product).DependsOnMatlab;
                                        SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End calling IProduct.DependsOnMatlab.");
                                        SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: IProduct.DependsOnMatlab returned '{dependsOnMatlab}'.");

                                        if (dependsOnMatlab)
                                        {
                                            string paths;
                                            // Products implementing IMatlabConfigPath supply a
                                            // separate list for each bitness; any other product
                                            // falls back to GetProductMatlabIntegrationFolder,
                                            // which offers no bitness choice.
                                            if (product is SessionManager.Interfaces.IMatlabConfigPath matlabConfigPath)
                                            {
                                                if (using64BitMatlab)
                                                {
                                                    paths = matlabConfigPath.ConfigPathForMatlabX64;
                                                }
                                                else
                                                {
                                                    paths = matlabConfigPath.ConfigPathForMatlabX86;
                                                }
                                            }
                                            else
                                            {
                                                paths = ((SessionManager.Interfaces.IProduct)product).GetProductMatlabIntegrationFolder();
                                            }
                                            // An empty string adds nothing; a non-empty value may
                                            // hold several folders separated by semicolons.
                                            if (paths != string.Empty)
                                            {
                                                string[] folders = paths.Split(';');
                                                foreach (string folder in folders)
                                                {
                                                    // The duplicate check compares lower-cased values
                                                    // (current culture) with trailing backslashes
                                                    // removed; the first spelling seen is kept and
                                                    // entries stay in order of first appearance.
                                                    // Example: C:\Tools\Bin\ is added first, then
                                                    // c:\tools\bin matches it and is skipped.
                                                    if(!(integrateFolderList.FirstOrDefault(d => d.ToLower().TrimEnd('\\') == folder.ToLower().TrimEnd('\\')) is string found))
                                                    {
                                                        integrateFolderList.Add(folder);
                                                    }
                                                }
                                            }
                                        }
                                        SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End processing Product '{product.RootDirectory}'.");
                                    }
                                }
                            }
                            SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End processing InstallationSet '{installationSet.RootDirectory}'.");
                        }
                        catch (Exception ex)
                        {
                            SessionManagerLogging.WriteExceptionLogEntry(true, $"An error occurred while processing InstallationSet '{installationSet.RootDirectory}'.", ex);
                        }
                    }
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End iterating over all InstallationSets.");

                    // Joins with a semicolon between entries and none at either end: entries A and
                    // B give A;B, an empty list gives an empty string.
                    StringBuilder sb = new StringBuilder();
                    bool separatorNeeded = false;
                    foreach (string pathEntry in integrateFolderList)
                    {
                        if (separatorNeeded)
                        {
                            sb.Append(';');
                        }
                        sb.Append(pathEntry);
                        separatorNeeded = true;
                    }
                    result = sb.ToString();
                }
                SessionManagerLogging.WriteInfoLogEntry($"Method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath: End. Return value: {result}");
                return result;
            }
            catch (Exception ex)
            {
                // Any exception outside the per-set loop, for example from creating the install
                // service or from Initialize, ends here and the caller gets an empty string.
                SessionManagerLogging.WriteExceptionLogEntry(true, $"An error occurred in method torneTec.SessionManager.InstallationSetServer.GetProductConfigPath. Method will return an empty string.", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Matches the requested type by exact Type equality; any other type returns null, as
        /// IServiceProvider callers expect for an unsupported service. Most branches create a new
        /// object per call, while the encryption registrar is the shared
        /// EncryptionHandlerRegistrar.Instance.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // File-association interfaces of both namespaces map to the same FileAssociations
            // type.
            if(serviceType == typeof(IFileAssociations) || serviceType == typeof(SessionManagerInterfaces.Services.IFileAssociations))
            {
                return new FileAssociations();
            }
            // All four COM registration interfaces, plain and 64 variants from both namespaces,
            // are served by one ComRegistration type.
            if(serviceType == typeof(IComRegistration) || serviceType == typeof(IComRegistration64) || serviceType == typeof(SessionManagerInterfaces.Services.IComRegistration) || serviceType == typeof(SessionManagerInterfaces.Services.IComRegistration64))
            {
                return new ComRegistration();
            }
            // Environment services differ by namespace: the unqualified and
            // SessionManager.Interfaces.Services types get new local objects, while the
            // SessionManagerInterfaces.Services types come from LegacyHelperAccess.
            if (serviceType == typeof(IEnvironmentInfo))
            {
                return new EnvironmentInfo();
            }
            if(serviceType == typeof(SessionManagerInterfaces.Services.IEnvironmentInfo))
            {
                return LegacyHelperAccess.GetEnvironmentInfo();
            }
            if(serviceType == typeof(IEnvironmentAccess32))
            {
                return new EnvironmentAccess32();
            }
            if(serviceType == typeof(SessionManagerInterfaces.Services.IEnvironmentAccess32))
            {
                return LegacyHelperAccess.GetEnvironmentAccess32();
            }
            if (serviceType == typeof(SessionManager.Interfaces.Services.IEnvironmentAccess64))
            {
                return new EnvironmentAccess64();
            }
            if (serviceType == typeof(SessionManagerInterfaces.Services.IEnvironmentAccess64))
            {
                return LegacyHelperAccess.GetEnvironmentAccess64();
            }
            if (serviceType == typeof(IEncryptionHandlerRegistrar) || serviceType == typeof(SessionManagerInterfaces.Services.IEncryptionHandlerRegistrar))
            {
                return EncryptionHandlerRegistrar.Instance;
            }
            // Diagnostics is constructed with this server; only the unqualified IDiagnostics type
            // is recognized.
            if(serviceType == typeof(IDiagnostics))
            {
                return new Diagnostics(this);
            }
            return null;
        }

        /// <summary>
        /// Unqualified IAppExtensionQuery counterparts of the methods above, with the same
        /// empty-until-initialized rule and a new AppExtensionQuery per call.
        /// </summary>
        IEnumerable<IAppExtension> IAppExtensionQuery.GetAllAppExtensions()
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAllAppExtensions();
            }
            return result;
        }

        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensions(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensions(extensionName, extensionVersion);
            }
            return result;
        }

        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensions(string extensionName)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensions(extensionName);
            }
            return result;
        }

        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensionsCompatibleWithApplication(string appName, Version appVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsCompatibleWithApplication(appName, appVersion);
            }
            return result;
        }

        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensionsForApplicationNeglectAppVersion(string appName)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsForApplicationNeglectAppVersion(appName);
            }
            return result;
        }

        /// <summary>
        /// Both version limits go to AppExtensionQuery unchanged; an uninitialized server returns
        /// an empty list without looking at them.
        /// </summary>
        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensionsFromVersionToVersion(string extensionName, Version extensionVersionLowerLimit, Version extensionVersionUpperLimit)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsFromVersionToVersion(extensionName, extensionVersionLowerLimit, extensionVersionUpperLimit);
            }
            return result;
        }

        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensionsWithVersionGreaterEqualThan(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsWithVersionGreaterEqualThan(extensionName, extensionVersion);
            }
            return result;
        }

        /// <summary>
        /// Passes name and version unchanged; whether the comparison is strict is left to
        /// AppExtensionQuery.
        /// </summary>
        IEnumerable<IAppExtension> IAppExtensionQuery.GetAppExtensionsWithVersionGreaterThan(string extensionName, Version extensionVersion)
        {
            IEnumerable<SessionManager.AppExtension> result = new List<AppExtension>();
            if (this.initialized)
            {
                AppExtensionQuery query = new AppExtensionQuery();
                result = query.GetAppExtensionsWithVersionGreaterThan(extensionName, extensionVersion);
            }
            return result;
        }
    }
}
