using System;
using System.IO;
using System.Xml.Linq;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.LegacyHelper;
using torneTec.SessionManager.Services;

namespace torneTec.SessionManager.ContentProvider
{
    internal static class AppExtensionContentProvider
    {
        /// <summary>
        /// Returns nothing: an invalid file, a wrong version or a failed assembly is only logged,
        /// so the caller cannot tell whether anything was added. The file is read twice, once as
        /// text for schema validation and once here by XElement.Load.
        /// </summary>
        private static void AssembleInformation(InstallationSet installationSet, string extensionSetPath)
        {
            if (IsValidExtensionSetFile(extensionSetPath))
            {
                XElement doc = XElement.Load(extensionSetPath);

                Version version = GetVersionFromElement(doc.Element("Version"));
                if (version == new Version(1, 0, 0, 0))
                {
                    if (!AssembleAppExtensionSet(installationSet, doc))
                    {
                        SessionManagerLogging.WriteErrorLogEntry("Failed to assemble ExtensionSet. File: '" + extensionSetPath + "'.");
                    }
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry("Invalid file version of ExtensionSet.xml. Omitting '" + extensionSetPath + "'.");
                }
            }
            else
            {
                SessionManagerLogging.WriteErrorLogEntry("Invalid ExtensionSet.xml. Omitting '" + extensionSetPath + "'.");
            }
        }

        private static Version GetVersionFromElement(XElement version)
        {
            int major, minor, maintenance, build;
            try
            {
                string tempMajor = version.Attribute("Major").Value;
                string tempMinor = version.Attribute("Minor").Value;
                string tempMaintenance = version.Attribute("Maintenance").Value;
                string tempBuild = version.Attribute("Build").Value;
                major = int.Parse(tempMajor);
                minor = int.Parse(tempMinor);
                maintenance = int.Parse(tempMaintenance);
                build = int.Parse(tempBuild);
            }
            catch (Exception err)
            {
                // The null-conditional keeps the log message itself from throwing when the Version
                // element was absent.
                SessionManagerLogging.WriteExceptionLogEntry(true, "Failed reading version from xml. " + version?.ToString(), err);
                major = -1;
                minor = -1;
                maintenance = -1;
                build = -1;
            }
            return new Version(major, minor, maintenance, build);
        }

        private static bool AssembleAppExtensionSet(InstallationSet installationSet, XElement extensionSet)
        {
            bool result = true;
            // A missing Extensions element is not an error: nothing is added and the method
            // reports success.
            XElement extensions = extensionSet.Element("Extensions");

            if (extensions != null)
            {
                foreach (XElement extension in extensions.Elements("Extension"))
                {
                    // The extension is added before it is filled so AssembleAppExtension can
                    // populate the live object. On failure it is removed, the overall result stays
                    // false, and the loop goes on with the next sibling.
                    AppExtension appExtension = installationSet.AddAppExtension();
                    if (!AssembleAppExtension(appExtension, extension))
                    {
                        result = false;
                        installationSet.RemoveAppExtension(appExtension);
                        SessionManagerLogging.WriteErrorLogEntry("Removing AppExtension. " + extension);
                    }
                }
            }

            return result;
        }

        private static bool AssembleAppExtension(AppExtension appExtension, XElement extension)
        {
            bool result = true;
            try
            {
                // Attribute(...).Value throws NullReferenceException when a required attribute is
                // missing; the catch below turns that into a false result, which makes the caller
                // remove this extension.
                appExtension.UniqueName = extension.Attribute("UniqueName").Value;
                appExtension.DisplayName = extension.Attribute("DisplayName").Value;
                appExtension.Description = extension.Attribute("Description").Value;
                appExtension.RelConfigPath = extension.Attribute("RelConfigPath").Value;
                // Hidden is true only for the exact lowercase text "true"; "True", "1" or no
                // attribute give false.
                appExtension.Hidden = extension.OptionalAttribute("Hidden") == "true";

                Version version = GetVersionFromElement(extension.Element("Version"));
                // Because System.Version's Build and Revision carry the XML's Maintenance and
                // Build values, SetVersion receives the values in major, minor, maintenance, build
                // order.
                appExtension.SetVersion(version.Major, version.Minor, version.Build, version.Revision);

                XElement applications = extension.Element("Applications");
                if (applications != null)
                {
                    foreach (XElement application in applications.Elements("Application"))
                    {
                        Application app = appExtension.AddApplication();
                        // A failed application is removed here, but result also becomes false, so
                        // AssembleAppExtensionSet then removes the whole extension as well.
                        if (!AssembleApplication(app, application))
                        {
                            result = false;
                            appExtension.RemoveApplication(app);
                            SessionManagerLogging.WriteErrorLogEntry("Removing Application. " + application);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                result = false;
                SessionManagerLogging.WriteExceptionLogEntry(true, "Failed reading ExtensionSet.xml.", err);
            }
            return result;
        }

        private static bool AssembleApplication(Application app, XElement application)
        {
            bool result = true;
            try
            {
                // Same pattern as for extensions: a missing required attribute throws, is caught
                // below, and makes the caller drop this application.
                app.UniqueName = application.Attribute("UniqueName").Value;
                app.DisplayName = application.Attribute("DisplayName").Value;
                app.Description = application.Attribute("Description").Value;

                XElement versions = application.Element("Versions");
                if (versions != null)
                {
                    foreach (XElement ver in versions.Elements("Version"))
                    {
                        VersionRange verRange = app.AddVersionRange();
                        // A bad version range is removed and result turns false, so the caller
                        // drops this application and, through it, the enclosing extension.
                        if (!AssembleVersionRange(verRange, ver))
                        {
                            result = false;
                            app.RemoveVersionRange(verRange);
                            SessionManagerLogging.WriteErrorLogEntry("Removing Application. " + application);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                result = false;
                SessionManagerLogging.WriteExceptionLogEntry(true, "Failed reading ExtensionSet.xml.", err);
            }
            return result;
        }

        /// <summary>
        /// Fills one range from three keyword attributes and the optional LowerLimit and UpperLimit
        /// children. Each keyword is compared case-insensitively with the invariant culture. An
        /// unknown keyword sets result to false, but checking continues, so every bad attribute of
        /// the element is logged before the range is discarded.
        /// </summary>
        private static bool AssembleVersionRange(VersionRange versionRange, XElement verRange)
        {
            bool result = true;
            try
            {
                var compatibility = verRange.Attribute("Compatibility").Value;
                // "compatible" makes the range an inclusion and "incompatible" an exclusion;
                // because of the ignore-case comparison, "Incompatible" matches too.
                if ((string.Compare(compatibility, "compatible", StringComparison.InvariantCultureIgnoreCase)) == 0)
                {
                    versionRange.ClearRangeAsExclusion();
                }
                else if ((string.Compare(compatibility, "incompatible", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    versionRange.SetRangeAsExclusion();
                }
                else
                {
                    result = false;
                    SessionManagerLogging.WriteErrorLogEntry("Failed Reading VersionRange compatibility. " + verRange);
                }

                // UpperBound and LowerBound decide whether the limit value itself belongs to the
                // range.
                var upper = verRange.Attribute("UpperBound").Value;
                if ((string.Compare(upper, "excluded", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    versionRange.ExcludeUpperLimit();
                }
                else if ((string.Compare(upper, "included", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    versionRange.IncludeUpperLimit();
                }
                else
                {
                    result = false;
                    SessionManagerLogging.WriteErrorLogEntry("Failed Reading VersionRange upper bound. " + verRange);
                }

                var lower = verRange.Attribute("LowerBound").Value;
                if ((string.Compare(lower, "excluded", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    versionRange.ExcludeLowerLimit();
                }
                else if ((string.Compare(lower, "included", StringComparison.InvariantCultureIgnoreCase) == 0))
                {
                    versionRange.IncludeLowerLimit();
                }
                else
                {
                    result = false;
                    SessionManagerLogging.WriteErrorLogEntry("Failed Reading VersionRange lower bound. " + verRange);
                }

                XElement upperBound = verRange.Element("UpperLimit");
                XElement lowerBound = verRange.Element("LowerLimit");
                // With no limit element, the range covers every version.
                if (upperBound == null && lowerBound == null)
                {
                    versionRange.SetAllRange();
                }
                else if (upperBound != null && lowerBound == null)
                {
                    var version = GetVersionFromElement(upperBound);
                    versionRange.SetLowerLimitUnbounded();
                    versionRange.SetUpperLimit(version.Major, version.Minor, version.Build, version.Revision);
                }
                else if (upperBound == null)
                {
                    // lowerBound is non-null here because the both-null case was taken first, so
                    // this range is open upward.
                    var version = GetVersionFromElement(lowerBound);
                    versionRange.SetUpperLimitUnbounded();
                    versionRange.SetLowerLimit(version.Major, version.Minor, version.Build, version.Revision);
                }
                else
                {
                    var upVersion = GetVersionFromElement(upperBound);
                    var loVersion = GetVersionFromElement(lowerBound);
                    if (upVersion == loVersion)
                    {
                        var vSpec = loVersion;
                        versionRange.SetDotRange(vSpec.Major, vSpec.Minor, vSpec.Build, vSpec.Revision);
                    }
                    else
                    {
                        var vSpec = loVersion;
                        versionRange.SetLowerLimit(vSpec.Major, vSpec.Minor, vSpec.Build, vSpec.Revision);
                        vSpec = upVersion;
                        versionRange.SetUpperLimit(vSpec.Major, vSpec.Minor, vSpec.Build, vSpec.Revision);
                    }
                }
            }
            catch (Exception err)
            {
                result = false;
                SessionManagerLogging.WriteExceptionLogEntry(true, "Failed reading ExtensionSet.xml.", err);
            }
            return result;
        }

        /// <summary>
        /// Returns false for a null or empty path, a missing file, XMLValidator errors against the
        /// embedded AppExtensionSet schema, or any exception while reading. Every case except the
        /// null or empty path is logged.
        /// </summary>
        private static bool IsValidExtensionSetFile(string extensionSetPath)
        {
            bool result = true;
            if (string.IsNullOrEmpty(extensionSetPath))
            {
                result = false;
            }
            else
            {
                try
                {
                    string schemaString = Properties.Resources.AppExtensionSet;
                    if (File.Exists(extensionSetPath))
                    {
                        string extensionSetFile;
                        // The whole file is read into a string because XMLValidator takes the
                        // document text, not a path.
                        using (StreamReader sr = File.OpenText(extensionSetPath))
                        {
                            extensionSetFile = sr.ReadToEnd();
                        }
                        XMLValidator validator = new XMLValidator(extensionSetFile, schemaString);
                        if (validator.HasErrors)
                        {
                            result = false;
                            SessionManagerLogging.WriteErrorLogEntry("Validation of ExtensionSet.xml failed. " + validator.GetErrorText(extensionSetPath));
                        }
                    }
                    else
                    {
                        result = false;
                        SessionManagerLogging.WriteErrorLogEntry("Validation of ExtensionSet.xml failed. The file '" + extensionSetPath + "' does not exist.");
                    }
                }
                catch (Exception err)
                {
                    result = false;
                    SessionManagerLogging.WriteExceptionLogEntry(true, "Validation of ExtensionSet.xml failed with exception.", err);
                }
            }
            return result;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null set and SessionManagerException when
        /// RootDirectory is null or empty. A missing extension-set file is not an error and leaves
        /// the set unchanged.
        /// </summary>
        internal static void AddExtensionSetFromFile(InstallationSet installationSet)
        {
            if (installationSet == null)
            {
                throw new ArgumentNullException(nameof(installationSet), "Internal error.");
            }

            if (string.IsNullOrEmpty(installationSet.RootDirectory))
            {
                throw new SessionManagerException("ExtensionSet root directory is not set.");
            }

            string extensionSetPath = Path.Combine(installationSet.RootDirectory, Constants.RelativeAppExtensionSetXmlPath);
            try
            {
                // Exceptions escaping the assembly steps, such as an XElement.Load parse error,
                // are logged in full here and rethrown as a SessionManagerException that carries
                // only a short message.
                if (File.Exists(extensionSetPath))
                {
                    AssembleInformation(installationSet, extensionSetPath);
                }
            }
            catch (Exception err)
            {
                SessionManagerLogging.WriteExceptionLogEntry(true, "Failed reading ExtensionSet.xml.", err);
                throw new SessionManagerException("Reading ExtensionSet failed.");
            }
        }
    }
}
