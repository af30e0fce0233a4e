/*
 * Builds an InstallationSet for a classic installation from its registry key and the files under
 * its root directory. The interface method FillInstallationSet asks DetermineTimeline for a
 * release band, then dispatches to one Fill method per band. Every Fill method first runs
 * ProvideBasicInstallationSetInformation, because it sets RootDirectory, which the later license,
 * instance-XML, plugin and product steps use to build their paths. Each step reports failure
 * through a bool, and any exception is caught at the top. On any failure the set is removed again
 * with RemoveInstallationSet.
 */
namespace torneTec.SessionManager.ContentProvider
{
    using torneTec.SessionManager.InternalInterfaces;
    using torneTec.SessionManagerInterfaces.Enums;
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    internal class InstallationSetContentProviderTornetecClassic : InstallationSetContentProvider,
                                                                 IInstallationSetContentProviderTornetecClassic

    {
        /// <summary>
        /// Release bands chosen by DetermineTimeline. The switch in FillInstallationSet has cases
        /// only for LessRelease2010B, GreaterEqualRelease2010B, GreaterEqualRelease2011B,
        /// GreaterEqualRelease2012A and GreaterEqualRelease2012B, so any other value leaves success
        /// false and the set is removed.
        /// </summary>
        private enum Version
        {
            Initial,
            Undefined,
            LessRelease2010B,
            GreaterEqualRelease2010B,
            GreaterEqualRelease2011A,
            GreaterEqualRelease2011B,
            GreaterEqualRelease2012A,
            GreaterEqualRelease2012B
        }

        /// <summary>
        /// Reads the installation-set instance XML under RootDirectory and overwrites Guid and
        /// SetupBuildNumber with its values, replacing those set by
        /// ProvideBasicInstallationSetInformation. It also sets the version, platform and Matlab
        /// data. It returns false only when the file is missing or reading it throws.
        /// </summary>
        private bool ProvideInfoByInstallationSetInstance(InstallationSet installationSet)
        {
            bool success = true;
            string absoluteFileName = installationSet.RootDirectory + Constants.RelativeInstallationSetInstanceXmlPath;

            if (!File.Exists(absoluteFileName))
            {
                success = false;
            }

            else
            {
                try
                {
                    XElement installationSetElement = XElement.Load(absoluteFileName);

                    // GUID is required: if the attribute is absent, Attribute returns null, .Value
                    // throws, and the catch turns that into a false result.
                    installationSet.Guid = installationSetElement.Attribute("GUID").Value;
                    installationSet.SetupBuildNumber = installationSetElement.OptionalAttribute("SetupBuildNumber");

                    bool versionFound = true;

                    if (int.TryParse(installationSetElement.OptionalAttribute("MajorVersion"), out int majorVersion))
                    {
                        installationSet.MajorVersion = majorVersion;
                    }
                    else
                    {
                        versionFound = false;
                    }

                    if (int.TryParse(installationSetElement.OptionalAttribute("MinorVersion"), out int minorVersion))
                    {
                        installationSet.MinorVersion = minorVersion;
                    }
                    else
                    {
                        versionFound = false;
                    }

                    // Both numbers must parse, or both become 0. For example, MajorVersion "7"
                    // with no usable MinorVersion first sets MajorVersion to 7, and this branch
                    // then resets it, giving 0.0.
                    if (!versionFound)
                    {
                        SessionManagerLogging.WriteInfoLogEntry("Method Method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.ProvideInfoByInstallationSetInstance: MajorVersion and MinorVersion of InstallationSet instance will be set to 0.0 because this information is not contained in file " + absoluteFileName);
                        installationSet.MajorVersion = 0;
                        installationSet.MinorVersion = 0;
                    }

                    GetPlatformInfoFromInstallationSetInstance(installationSetElement, installationSet);
                    GetMatlabInfoFromInstallationSetInstance(installationSetElement, installationSet);
                }

                catch (Exception e)
                {
                    // Values assigned before the exception stay on installationSet; only the
                    // result turns false.
                    SessionManagerLogging.WriteExceptionLogEntry(true, "Exception occurred while reading file '" + absoluteFileName + "'.", e);
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Resets the fields first, so a reused InstallationSet carries no values from an earlier
        /// fill. It fails only when Description, Identifier or torneTecPath is missing. A missing
        /// CDBuildNo is not a failure.
        /// </summary>
        private static bool ProvideBasicInstallationSetInformation(InstallationSet installationSet,
                                                                   Microsoft.Win32.

                                                                   RegistryKey setKey,
                                                                   Microsoft.Win32.

                                                                   RegistryKey releaseKey)
        {
            bool success = true;
            installationSet.Date = string.Empty;
            installationSet.OperatingSystem = string.Empty;
            installationSet.SetupBuildNumber = string.Empty;

            if (releaseKey != null)
            {
                try
                {
                    // GetValue returns null for a missing value, and the as cast gives null for a
                    // non-string one, so SetupBuildNumber may end up null here.
                    installationSet.SetupBuildNumber = releaseKey.GetValue("CDBuildNo") as string;
                }
                catch (Exception e)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(true, "Exception occurred while reading CDBuildNo.", e);
                }
            }

            installationSet.User = string.Empty;
            // Placeholder GUID for classic sets; the paths from 2010B onward replace it with the
            // GUID from the instance XML.
            installationSet.Guid = Constants.ClassicInstallationSetGuid;

            // A missing value or one that is not a string becomes null, which the check below
            // reports as a failure.
            installationSet.Description = setKey.GetValue("Description") as string;
            installationSet.DisplayName = setKey.GetValue("Identifier") as string;
            installationSet.RootDirectory = setKey.GetValue("torneTecPath") as string;

            if ((installationSet.RootDirectory == null) || (installationSet.DisplayName == null) || (installationSet.Description == null))
            {
                success = false;
                SessionManagerLogging.WriteErrorLogEntry("Creation of Installation Set failed due to missing registry entries 'Description', 'Identifier' or 'torneTecPath' below " + setKey + ".");
            }

            installationSet.Version = installationSet.Release; ////De-facto same.

            return success;
        }

        /// <summary>
        /// Attaches the plugin used by releases before 2011B. It reads RootDirectory, so it must
        /// run after ProvideBasicInstallationSetInformation.
        /// </summary>
        private static void ProvideBuiltInPlugin(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            TornetecClassicPlugin.ClassicInstallationSetBefore2011B plugin =
                new TornetecClassicPlugin.ClassicInstallationSetBefore2011B(installationSet.RootDirectory, setKey);

            plugin.IsActive = isActive;
            installationSet.InstallationSetPlugin = plugin;
        }

        /// <summary>
        /// Attaches the plugin used by the 2011B and 2012A paths; it has the same RootDirectory
        /// ordering need as ProvideBuiltInPlugin.
        /// </summary>
        private static void ProvidePluginRelease2011B(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            TornetecClassicPlugin.ClassicInstallationSet plugin =
                new TornetecClassicPlugin.ClassicInstallationSet(installationSet.RootDirectory, setKey);

            plugin.IsActive = isActive;
            installationSet.InstallationSetPlugin = plugin;
        }

        /// <summary>
        /// This is the only path that receives releaseKey, so CDBuildNo is read only for these
        /// sets. No instance XML is read, so version, platform and Guid keep whatever basic
        /// information and defaults give. Success depends only on the registry check.
        /// </summary>
        private bool FillInstallationSetLessRelease2010B(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey,
                                                         Microsoft.Win32.RegistryKey releaseKey, bool isActive)
        {
            bool success = ProvideBasicInstallationSetInformation(installationSet, setKey, releaseKey); //Same content more or less as for release after 2010 B.

            LicenseContentProvider.AddLicensesFromLicenseDspFile(
                installationSet, installationSet.RootDirectory + Constants.ClassicLicenseFilePath); //Same content as for release after 2010 B.

            ProvideBuiltInPlugin(installationSet, setKey, isActive);
            // This is the only path that marks the set PreInstalled; the later release paths set
            // Simulation.
            installationSet.Type = InstallationSetKind.PreInstalled;
            ReadTornetecVs(installationSet.RootDirectory, installationSet);
            ReadLicenseDspFiles(installationSet);

            return success;
        }

        /// <summary>
        /// Used when the instance XML exists but its version is below 7.2 or cannot be read.
        /// </summary>
        private bool FillInstallationSetGreaterEqualRelease2010B(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            bool success = ProvideBasicInstallationSetInformation(installationSet, setKey, null);

            LicenseContentProvider.AddLicensesFromLicenseDspFile(installationSet, installationSet.RootDirectory + Constants.ClassicLicenseFilePath);
            // A failed instance read makes the whole set fail, yet the steps below still run; the
            // caller then removes the set.
            success &= ProvideInfoByInstallationSetInstance(installationSet);
            ProvideBuiltInPlugin(installationSet, setKey, isActive);
            installationSet.Type = InstallationSetKind.Simulation;

            ReadTornetecVs(installationSet.RootDirectory, installationSet);
            ReadLicenseDspFiles(installationSet);

            return success;
        }

        /// <summary>
        /// Differs from the 2010B path only in the plugin class it attaches.
        /// </summary>
        private bool FillInstallationSetGreaterEqualRelease2011B(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            bool success = ProvideBasicInstallationSetInformation(installationSet, setKey, null);

            LicenseContentProvider.AddLicensesFromLicenseDspFile(installationSet, installationSet.RootDirectory + Constants.ClassicLicenseFilePath);
            success &= ProvideInfoByInstallationSetInstance(installationSet);
            ProvidePluginRelease2011B(installationSet, setKey, isActive);
            installationSet.Type = InstallationSetKind.Simulation;
            ReadTornetecVs(installationSet.RootDirectory, installationSet);
            ReadLicenseDspFiles(installationSet);

            return success;
        }

        /// <summary>
        /// Same steps as the 2011B path; DetermineTimeline sends versions from 7.3 up to below 7.4
        /// here.
        /// </summary>
        private bool FillInstallationSetGreaterEqualRelease2012A(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            bool success = ProvideBasicInstallationSetInformation(installationSet, setKey, null);

            LicenseContentProvider.AddLicensesFromLicenseDspFile(installationSet, installationSet.RootDirectory + Constants.ClassicLicenseFilePath);
            success &= ProvideInfoByInstallationSetInstance(installationSet);
            ProvidePluginRelease2011B(installationSet, setKey, isActive);
            installationSet.Type = InstallationSetKind.Simulation;
            ReadTornetecVs(installationSet.RootDirectory, installationSet);
            ReadLicenseDspFiles(installationSet);

            return success;
        }

        private bool FillInstallationSetGreaterEqualRelease2012B(InstallationSet installationSet, Microsoft.Win32.RegistryKey setKey, bool isActive)
        {
            bool success = ProvideBasicInstallationSetInformation(installationSet, setKey, null);

            // The base-class fill does the rest here, and none of its outcome feeds into success;
            // only the registry check can fail this path.
            FillInstallationSet(installationSet); // Inherited base class method

            return success;
        }

        /// <summary>
        /// Picks the band from torneTecPath and the instance XML. A missing path gives Undefined,
        /// and a missing XML file gives LessRelease2010B. Otherwise a parsed
        /// MajorVersion.MinorVersion of at least 7.4 gives 2012B, at least 7.3 gives 2012A, and at
        /// least 7.2 gives 2011B. Anything lower, unparsable or throwing stays at 2010B.
        /// </summary>
        private static Version DetermineTimeline(Microsoft.Win32.RegistryKey setKey)
        {
            Version version;
            string rootDirectory = setKey.GetValue("torneTecPath") as string;

            if (rootDirectory == null)
            {
                version = Version.Undefined;
                // This is the same message as in ProvideBasicInstallationSetInformation, although
                // only torneTecPath is checked here.
                SessionManagerLogging.WriteErrorLogEntry("Creation of Installation Set failed due to missing registry entries 'Description', 'Identifier' or 'torneTecPath' below " + setKey + ".");
            }

            else
            {
                string timelineIndicationFilePath = rootDirectory + Constants.RelativeInstallationSetInstanceXmlPath;

                if (File.Exists(timelineIndicationFilePath))
                {
                    // Set before the try so that a load or parse exception falls back to 2010B.
                    // This also satisfies definite assignment for the return.
                    version = Version.GreaterEqualRelease2010B;

                    try
                    {
                        XElement installationSetElement = XElement.Load(timelineIndicationFilePath);
                        bool success = true;

                        if (!int.TryParse(installationSetElement.OptionalAttribute("MajorVersion"), out int majorNumber))
                        {
                            success = false;
                        }

                        if (!int.TryParse(installationSetElement.OptionalAttribute("MinorVersion"), out int minorNumber))
                        {
                            success = false;
                        }

                        if (success)
                        {
                            // System.Version throws for negative numbers; the catch below then
                            // leaves the 2010B default.
                            System.Version installationSetVersion = new System.Version(majorNumber, minorNumber);

                            // Example: 7.3 is below 7.4 but not below 7.3, so the result is
                            // GreaterEqualRelease2012A. Values such as 8.0 also compare above 7.4
                            // and give GreaterEqualRelease2012B.
                            if (installationSetVersion.CompareTo(new System.Version(7, 4)) >= 0)
                            {
                                version = Version.GreaterEqualRelease2012B;
                            }
                            else if (installationSetVersion.CompareTo(new System.Version(7, 3)) >= 0)
                            {
                                version = Version.GreaterEqualRelease2012A;
                            }
                            else if (installationSetVersion.CompareTo(new System.Version(7, 2)) >= 0)
                            {
                                version = Version.GreaterEqualRelease2011B;
                            }
                        }

                        else
                        {
                            SessionManagerLogging.WriteErrorLogEntry("An error occurred at method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.DetermineTimeline: The installation will be interpreted as greater or equal to 2010B and older than 2011B because MajorVersion and MinorVersion are not defined in " + timelineIndicationFilePath);
                        }
                    }

                    catch (Exception e)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(true, "An error occurred at method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.DetermineTimeline.", e);
                    }
                }

                else
                {
                    version = Version.LessRelease2010B;
                    SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.DetermineTimeline: A file " + timelineIndicationFilePath + " does not exist. So the installation is interpreted to be older than 2010B.");
                }
            }

            return version;
        }

        private static void GetPlatformInfoFromInstallationSetInstance(XElement installationSetElement, InstallationSet installationSet)
        {
            string platform = installationSetElement.OptionalAttribute("Platform");

            // Exact, case-sensitive match: only "64Bit" gives x64, and any other value, including
            // an absent attribute, gives Win32.
            if (platform == "64Bit")
            {
                installationSet.PlatformType = PlatformType.x64;
            }
            else
            {
                installationSet.PlatformType = PlatformType.Win32;
            }
        }

        /// <summary>
        /// Adds one product per distinct alias found in Config\torneTec.vs. A missing file adds
        /// nothing and is not an error.
        /// </summary>
        private void ReadTornetecVs(string rootDirectory, InstallationSet installationSet)
        {
            string fileName = Path.Combine(rootDirectory, "Config", "torneTec.vs");

            if (File.Exists(fileName))
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    System.Collections.

                        Generic.List<string> aliasList = new System.Collections.Generic.List<string>();

                    // Splitting on the section marker leaves the text before the first marker at
                    // index 0, which holds no product, so the loop starts at 1.
                    string[] sections = System.Text.RegularExpressions.Regex.Split(reader.ReadToEnd(), "SECTION PRODUCT");

                    for (int i = 1; i < sections.Length; i++)
                    {
                        TorneTecClassicVsProductReader productReader = new TorneTecClassicVsProductReader(sections[i]);
                        string alias = TorneTecClassicAliasList.GetAlias(productReader.Name);

                        // Alias "*" is skipped. The first section for an alias wins, so if two
                        // product names map to the same alias, only the first name and version
                        // become a product.
                        if ((alias != "*") && !aliasList.Contains(alias))
                        {
                            aliasList.Add(alias);

                            Product product = installationSet.AddProduct();

                            product.Description = productReader.Name;
                            product.DisplayName = alias;
                            product.UniqueName = productReader.Name;
                            product.Version = productReader.Version;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point. It logs the start, picks the band, runs the matching fill, and on a false
        /// result or any exception removes the set. The end log still reads RootDirectory after a
        /// removal.
        /// </summary>
        void
        IInstallationSetContentProviderTornetecClassic.FillInstallationSet(
            InstallationSet installationSet,
            Microsoft.Win32.

            RegistryKey setKey,
            Microsoft.Win32.

            RegistryKey releaseKey,
            bool isActive)
        {
            SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.FillInstallationSet: Start. Registry Key: " + setKey);
            // Starts false so that an exception thrown inside a fill method, before its result is
            // assigned, counts as a failure.
            bool success = false;

            try
            {
                switch (DetermineTimeline(setKey))
                {
                    case Version.LessRelease2010B:
                        success = FillInstallationSetLessRelease2010B(installationSet, setKey, releaseKey, isActive);

                        break;

                    case Version.GreaterEqualRelease2010B:
                        success = FillInstallationSetGreaterEqualRelease2010B(installationSet, setKey, isActive);

                        break;

                    case Version.GreaterEqualRelease2011B:
                        success = FillInstallationSetGreaterEqualRelease2011B(installationSet, setKey, isActive);

                        break;

                    case Version.GreaterEqualRelease2012A:
                        success = FillInstallationSetGreaterEqualRelease2012A(installationSet, setKey, isActive);

                        break;

                    case Version.GreaterEqualRelease2012B:
                        success = FillInstallationSetGreaterEqualRelease2012B(installationSet, setKey, isActive);

                        break;
                }
            }

            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Creation of Installation Set failed: '" + setKey + "'.", e);
            }

            if (!success)
            {
                // Runs for an unmatched band, for a fill method returning false, and after a
                // caught exception.
                installationSet.RemoveInstallationSet();
                SessionManagerLogging.WriteErrorLogEntry("Creation of Installation Set failed: '" + setKey + "'.");
            }

            SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.ContentProvider.InstallationSetContentProviderTornetecClassic.FillInstallationSet: End. RootDirectory: " + installationSet.RootDirectory);
        }
    }
}
