/*
 * Finds the installation roots on this machine and builds one filled InstallationSet per root for
 * an InstallationSetServer. FillInstallationSetServer is the entry point: it stores the server,
 * and on Windows it creates the overrides manager and starts a registry-based read. In parallel it
 * starts a file-based read, which uses the custom installations file on Windows and a directory
 * scan on Linux. Each root becomes an InstallationSet on its own task through
 * CreateInstallationSet, and failed or null results are logged and dropped. The optional root
 * directory given to the constructor narrows every discovery path to that one root.
 * LegacyHelperAccess is a static facade over the NetStandard helper, the environment services and
 * XML signature checking.
 */
using torneTec.SessionManager.InternalInterfaces;
using torneTec.SessionManager.Logging;
using torneTec.SessionManager.Misc;
using torneTec.SessionManager.Properties;
using torneTec.SessionManager.Services;
using torneTec.SessionManager.LegacyHelper.NetStandard;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using ILogging = torneTec.SessionManager.Interfaces.ILogging;

namespace torneTec.SessionManager.ContentProvider
{
    internal class InstallationSetServerContentProvider : IInstallationSetServerContentProvider
    {
        #region Members

        /// <summary>
        /// Null means no restriction. It is set only if the directory existed at construction time.
        /// It is passed to the registry helper and filters both the custom installations file and
        /// the Linux scan.
        /// </summary>
        private readonly string installationSetRootDirectory;

        /// <summary>
        /// Assigned only on Windows, in FillInstallationSetServer, before any reading task starts.
        /// CreateInstallationSet dereferences it only under the same Windows check, so on Linux it
        /// stays null without being touched.
        /// </summary>
        private MatlabCompatibilityOverridesManager matlabCompatibilityOverridesManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class InstallationSetServerContentProvider
        /// </summary>
        /// <param name="installationSetRootDirectory">
        /// If not null, only this installation will be considered.
        /// </param>
        internal InstallationSetServerContentProvider(string installationSetRootDirectory = null)
        {
            if (installationSetRootDirectory != null)
            {
                // A path that does not exist is only logged and the field stays null. The provider
                // then considers all installations instead of none.
                if (Directory.Exists(installationSetRootDirectory))
                {
                    this.installationSetRootDirectory = installationSetRootDirectory;
                    SessionManagerLogging.WriteInfoLogEntry(GetType(),
                        $"Only the installation with root path '{installationSetRootDirectory}' will be considered. All other installations will be ignored.",
                        ".ctor");
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(),
                        $"Directory {installationSetRootDirectory} does not exist. The parameter will be ignored.",
                        ".ctor");
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigned at the start of FillInstallationSetServer, before the reading tasks start,
        /// because CreateInstallationSet hands it to every new InstallationSet.
        /// </summary>
        private InstallationSetServer InstallationSetServer { get; set; }

        #endregion

        #region Methods (private)

        #region XmlFile Methods

        /// <summary>
        /// Processes the file <see cref="Constants.CustomInstallationsFile"/> and extracts all custom installation roots
        /// </summary>
        /// <returns>All custom installation roots right now exist in <see cref="Constants.CustomInstallationsFile"/></returns>
        private List<string> FindCustomInstallationSets()
        {
            List<string> installationSets = new List<string>();
            string file = Constants.CustomInstallationsFile;

            // A missing file is not an error; the method returns an empty list.
            if (File.Exists(file))
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Processing file {file}",
                    nameof(FindCustomInstallationSets));
                string xml;
                string xmlSchema = Resources.CustomInstallationSets;
                using (StreamReader sr = File.OpenText(file))
                {
                    xml = sr.ReadToEnd();
                }

                // The whole file is validated against the embedded schema before it is parsed. One
                // schema error discards every entry in the file, not only the bad one.
                XMLValidator xmlValidator = new XMLValidator(xml, xmlSchema);
                if (xmlValidator.HasErrors)
                {
                    SessionManagerLogging.WriteErrorLogEntry(xmlValidator.GetErrorText(file));
                }
                else
                {
                    // The file is read a second time here. No exception is caught in this method,
                    // so a failure propagates to ReadInstallationSets, which logs it and returns
                    // an empty list.
                    XElement xmlRootElement = XElement.Load(file);
                    foreach (XElement el in xmlRootElement.Elements("CustomInstallationSet"))
                    {
                        string instRoot = el.Attribute("InstallationRoot").Value;
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Processing {instRoot}.",
                            nameof(FindCustomInstallationSets));

                        // Duplicates are found by exact string comparison, so "C:\A" listed twice
                        // is skipped on its second occurrence. This also keeps the later
                        // Dictionary.Add in ReadInstallationSets from throwing on a repeated key.
                        if (installationSets.Contains(instRoot))
                        {
                            SessionManagerLogging.WriteErrorLogEntry(GetType(),
                                $"The following path read from {Constants.CustomInstallationsFile} will be ignored because it was already found before: {instRoot}",
                                nameof(FindCustomInstallationSets));
                            continue;
                        }

                        if (installationSetRootDirectory != null)
                        {
                            // The filter uses PathEquals rather than plain string equality. The
                            // loop stops at the first match, so in this mode the list holds at
                            // most one root.
                            if (installationSetRootDirectory.PathEquals(instRoot))
                            {
                                installationSets.Add(instRoot);
                                break;
                            }
                        }
                        else
                        {
                            // Without a filter, every distinct root is kept in file order.
                            installationSets.Add(instRoot);
                        }
                    }
                }
            }

            return installationSets;
        }

        #endregion

        #region Linux
        private List<string> FindLinuxInstallationSets()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(FindLinuxInstallationSets));

            List<string> installationSets = new List<string>();
            try
            {
                List<string> installationRoots = new List<string>();
                
                // With a filter, only the given root is checked; the Linux installation root path
                // is not scanned at all.
                if (installationSetRootDirectory != null)
                {
                    installationRoots.Add(installationSetRootDirectory);
                }
                else
                {
                    // GetDirectories without a search option returns only the immediate
                    // subdirectories, so nested installations are not found. If the root path is
                    // missing, this throws, and the catch below returns an empty list.
                    installationRoots.AddRange(Directory.GetDirectories(Constants.LinuxInstallationRootPath));
                }

                foreach(var root in installationRoots)
                {
                    string xmlPath = InstallationSetContentProvider.GetInstallationSetXmlPath(root);
                    // A directory counts as an installation only if its installation set XML file
                    // exists; other directories are skipped with an info entry.
                    if (File.Exists(xmlPath))
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Found torneTec installation directory: '{root}'.", nameof(FindLinuxInstallationSets));
                        installationSets.Add(root);
                    }
                    else
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), $"Directory: '{root}' is no torneTec installation directory and will be ignored. (The required file '{xmlPath}' does not exist.)", nameof(FindLinuxInstallationSets));
                    }
                }

                if (installationSets.Count == 0)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), $"No torneTec installation directory found.", nameof(FindLinuxInstallationSets));
                }
            }
            catch (Exception ex)
            {
                // Roots collected before the exception are still returned.
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, nameof(FindLinuxInstallationSets));
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(FindLinuxInstallationSets));
            return installationSets;
        }
        #endregion
        
        #region Reading Installations
        /// <summary>
        /// Determines all the existing installation sets on the current machine.
        /// The search is done based on Xml files (torneTec.SessionManager.InstallationSetContent.xml which right now exist in installation roots
        /// and on a file which includes custom installation sets).
        /// </summary>
        /// <returns>A list of created installation sets</returns>
        private List<InstallationSet> ReadInstallationSets()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(ReadInstallationSets));
            List<InstallationSet> installationSets = new List<InstallationSet>();

            try
            {
                List<string> relevantDirectories;
                // The platform decides which source is searched. On Windows the registry is
                // searched separately by ReadInstallationSetsFromRegistry, so this path covers
                // only the custom installations file there.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    relevantDirectories = FindCustomInstallationSets();
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    relevantDirectories = FindLinuxInstallationSets();
                }
                else
                {
                    // Caught by the outer catch below, so an unsupported platform yields an empty
                    // list rather than a faulted task.
                    throw new Exception("Unsupported OS Platform.");
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Creating InstallationSet instances: Start.", nameof(ReadInstallationSets));
                // Keyed by root path, so the log lines below can name the root of each failure.
                // Each root is created on its own task, so the roots are built concurrently.
                Dictionary<string, Task<InstallationSet>> tasks = new Dictionary<string, Task<InstallationSet>>();
                foreach (string install in relevantDirectories)
                {
                    tasks.Add(install,
                        Task<InstallationSet>.Factory.StartNew(() => CreateInstallationSet(install)));
                    
                }

                // All tasks are awaited before any result is read, so a failure is logged per
                // root, and one failing root does not stop the others.
                foreach (var pair in tasks)
                {
                    try
                    {
                        pair.Value.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        foreach (Exception innerEx in ex.Flatten().InnerExceptions)
                        {
                            SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, $"The exception occurred while trying to create an InstallationSet for {pair.Key}", innerEx, nameof(ReadInstallationSets));                                                            
                        }
                    }
                }

                foreach (var pair in tasks)
                {
                    // IsFaulted is checked first because reading Result on a faulted task would
                    // throw again. A null Result means that CreateInstallationSet caught an
                    // exception and already logged it.
                    if (pair.Value.IsFaulted || pair.Value.Result == null)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), $"No InstallationSet created for {pair.Key}", nameof(ReadInstallationSets));
                        continue;
                    }
                    installationSets.Add(pair.Value.Result);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Creating InstallationSet instances: End.", nameof(ReadInstallationSets));
                
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, nameof(ReadInstallationSets));
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(ReadInstallationSets));

            return installationSets;
        }

        /// <summary>
        /// Determines all the existing installation sets on the current machine.
        /// The search is done based on registry information.
        /// </summary>
        /// <returns>A list of created installation sets</returns>
        private List<InstallationSet> ReadInstallationSetsFromRegistry()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", nameof(ReadInstallationSetsFromRegistry));

            List<InstallationSet> installationSets = new List<InstallationSet>();

            // Filled in place by the helper. The key is the registry key name, which is passed on
            // as the installation set GUID; the value is the installation root path.
            Dictionary<string, string> installations = new Dictionary<string, string>();

            SessionManagerLogging.WriteInfoLogEntry("Accessing 32 bit registry: Start.");
            // This method has no outer catch. An exception from the helper faults the task started
            // in FillInstallationSetServer and is logged there, so no registry installations are
            // added.
            LegacyHelperAccess.ReadInstallationSetsFromRegistry(Constants.InstallationInstancesRootNode,
                Constants.InstallationRootKeyName, installationSetRootDirectory,
                installations, Logging.Logger.Instance);
            SessionManagerLogging.WriteInfoLogEntry("Accessing 32 bit registry: End.");

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Creating InstallationSet instances: Start.", nameof(ReadInstallationSetsFromRegistry));
            Dictionary<string, Task<InstallationSet>> tasks = new Dictionary<string, Task<InstallationSet>>();
            foreach (KeyValuePair<string, string> install in installations)
            {
                // Keyed by root path. A second registry entry pointing at the same root is
                // ignored, as a repeated path of the custom installations file is.
                if (tasks.ContainsKey(install.Value))
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(),
                        $"The installation root of registry key '{install.Key}' will be ignored because it was already found before: {install.Value}",
                        nameof(ReadInstallationSetsFromRegistry));
                    continue;
                }

                // The registry key is passed along, so CreateInstallationSet takes the
                // FillInstallationSet overload that receives the GUID.
                tasks.Add(install.Value,
                    Task<InstallationSet>.Factory.StartNew(() => CreateInstallationSet(install.Value,
                                                                                       install.Key)));
            }

            foreach(var pair in tasks)
            {
                try
                {
                    pair.Value.Wait();
                }
                catch (AggregateException ex)
                {
                    foreach (Exception innerEx in ex.Flatten().InnerExceptions)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(GetType(),true, $"The exception occurred while trying to create an InstallationSet for {pair.Key}", innerEx, nameof(ReadInstallationSetsFromRegistry));
                    }
                }
            }

            foreach (var pair in tasks)
            {
                // Same rule as in ReadInstallationSets: faulted and null results are dropped and
                // logged.
                if (pair.Value.IsFaulted || pair.Value.Result == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), $"No InstallationSet created for {pair.Key}", nameof(ReadInstallationSetsFromRegistry));
                    continue;
                }
                installationSets.Add(pair.Value.Result);
            }

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Creating InstallationSet instances: End.", nameof(ReadInstallationSetsFromRegistry));

            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", nameof(ReadInstallationSetsFromRegistry));
            return installationSets;
        }

        /// <summary>
        /// Creates and fills the installation set for the given installation root.
        /// </summary>
        /// <returns>The created installation set, or null if an error occurred</returns>
        private InstallationSet CreateInstallationSet(string installationRoot, string installationSetGuid=null)
        {
            // Constructed outside the try, so an exception from the constructor faults the task
            // instead of returning null. This is why callers check IsFaulted as well as null.
            InstallationSet installationSet = new InstallationSet(InstallationSetServer, installationRoot);
            try
            {
                IInstallationSetContentProvider installationSetContentProvider = new InstallationSetContentProvider();
                // An empty GUID, as for every root from the custom file or the Linux scan, selects
                // the overload that works without a GUID.
                if (string.IsNullOrEmpty(installationSetGuid))
                {
                    installationSetContentProvider.FillInstallationSet(installationSet);
                }
                else
                {
                    installationSetContentProvider.FillInstallationSet(installationSet, installationSetGuid);
                }
                
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // Overrides are applied after filling, so they act on the data just read from
                    // the installation.
                    matlabCompatibilityOverridesManager.ApplyOverrides(installationSet);
                }
            }
            catch (Exception ex)
            {
                // Null is how callers learn that this root failed; the details are logged here.
                installationSet = null;
                SessionManagerLogging.WriteExceptionLogEntry(true,
                    "An error occurred at method torneTec.SessionManager.ContentProvider.CreateInstallationSet. No InstallationSet instance will exist for the following installation path: "
                    + installationRoot,
                    ex);
            }

            return installationSet;
        }

        #endregion
        #endregion

        #region Interface implementation

        #region IListContentProvider implementation

        void IInstallationSetServerContentProvider.FillInstallationSetServer(
            InstallationSetServer installationSetServer)
        {
            SessionManagerLogging.WriteInfoLogEntry(
                "Method torneTec.SessionManager.ContentProvider.InstallationSetServerContentProvider.FillInstallationSetServer: Start.");
            // Must be set before the tasks below start, because CreateInstallationSet reads it
            // from those tasks.
            InstallationSetServer = installationSetServer;

            Task<List<InstallationSet>> taskParameterSetFromRegistry = null;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Created before either reading task starts, so both the registry read and the
                // file read see it when they apply overrides.
                matlabCompatibilityOverridesManager =
                    new MatlabCompatibilityOverridesManager(installationSetServer);
                taskParameterSetFromRegistry =
                    Task<List<InstallationSet>>.Factory.StartNew(() => ReadInstallationSetsFromRegistry());
            }

            // The file-based read runs concurrently with the registry read. Both only build their
            // own lists; the shared server list is touched only on this thread after each Wait.
            Task<List<InstallationSet>> taskParametersFromXmlFile =
                Task<List<InstallationSet>>.Factory.StartNew(() => ReadInstallationSets());

            try
            {
                // Registry results are added before file results. Each source has its own try, so
                // a failure in one source still lets the other source's sets be added.
                if (taskParameterSetFromRegistry != null)
                {
                    taskParameterSetFromRegistry.Wait();
                    InstallationSetServer.InstallationSets.AddRange(taskParameterSetFromRegistry.Result);
                }
            }
            catch (AggregateException ae)
            {
                foreach (Exception ex in ae.Flatten().InnerExceptions)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex,
                        nameof(IInstallationSetServerContentProvider.FillInstallationSetServer));
                }
            }

            try
            {
                taskParametersFromXmlFile.Wait();
                InstallationSetServer.InstallationSets.AddRange(taskParametersFromXmlFile.Result);
            }
            catch (AggregateException ae)
            {
                foreach (Exception ex in ae.Flatten().InnerExceptions)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex,
                        nameof(IInstallationSetServerContentProvider.FillInstallationSetServer));
                }
            }


            SessionManagerLogging.WriteInfoLogEntry(
                "Method torneTec.SessionManager.ContentProvider.InstallationSetServerContentProvider.FillInstallationSetServer: End.");
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Each factory method returns a new instance on every call.
    /// </summary>
    internal static class LegacyHelperAccess
    {
        public static void ReadInstallationSetsFromRegistry(string installationInstancesRootNode, string installationRootKeyName, string installationSetRootDirectory, Dictionary<string, string> installations, ILogging logger)
        {
            // Fills the caller's dictionary in place instead of returning a result, and applies
            // the root directory filter to the registry entries.
            torneTec.SessionManager.LegacyHelper.NetStandard.InstallationSetServerContentProvider.ReadInstallationSetsFromRegistry(
                installationInstancesRootNode, installationRootKeyName, installationSetRootDirectory, installations, logger);
        }

        public static SessionManagerInterfaces.Services.IEnvironmentInfo GetEnvironmentInfo()
        {
            return new EnvironmentInfo();
        }

        public static SessionManagerInterfaces.Services.IEnvironmentAccess32 GetEnvironmentAccess32()
        {
            return new EnvironmentAccess32();
        }

        public static SessionManagerInterfaces.Services.IEnvironmentAccess64 GetEnvironmentAccess64()
        {
            return new EnvironmentAccess64();
        }

        /// <summary>
        /// Checks the enveloped signature of an XML file against an RSA public key given in XML
        /// form. A file without signature, or any failure, gives false.
        /// </summary>
        public static bool VerifyXml(string fullPathToXmlFile, string publicKeyXml)
        {
            try
            {
                using var rsa = RSA.Create();
                // Malformed key XML throws here, and the catch below turns that into false.
                rsa.FromXmlString(publicKeyXml);
                // Whitespace handling changes the text that is canonicalized and hashed, so it
                // must match the form in which the file was signed. A null resolver stops loading
                // from resolving external resources.
                var doc = new XmlDocument { PreserveWhitespace = false, XmlResolver = null };
                doc.Load(fullPathToXmlFile);
                // Matched by tag name anywhere in the document. Only the first match is checked.
                XmlNodeList signatures = doc.GetElementsByTagName("Signature");
                if (signatures.Count == 0)
                {
                    return false;
                }

                var signedXml = new SignedXml(doc);
                signedXml.LoadXml((XmlElement)signatures[0]);
                return signedXml.CheckSignature(rsa);
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into false, so a caller cannot tell a bad
                // signature apart from an unreadable file or key.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(LegacyHelperAccess), true, ex, nameof(VerifyXml));
                return false;
            }
        }
    }
}
