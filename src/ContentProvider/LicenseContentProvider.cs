/*
 * Parses license text files line by line into License entries on an InstallationSet.
 * AddLicensesFromLicenseDspFile registers a file once in LicenseFilePaths and parses it in normal
 * mode, adding only active lines that are not already present.
 * AddLicenseAccessorssForLicenseDspFiles parses every registered file again in raw mode, adding
 * each valid line, commented ones included, as an accessor. Problems in a file are logged rather
 * than thrown; only a null installationSet throws.
 */
namespace torneTec.SessionManager.ContentProvider
{
    using torneTec.SessionManagerInterfaces.Enums;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    /// <summary>
    ///     Provides license information from installation sets.
    /// </summary>
    internal static class LicenseContentProvider
    {
        /// <summary>
        /// Reports a null set, a missing file or a read exception through the log only. Licenses
        /// from lines read before an exception stay on the set.
        /// </summary>
        private static void AssembleInformationByParsingLicenseDspFile(InstallationSet installationSet, string licenseFile, bool rawMode)
        {
            try
            {
                if (installationSet == null)
                {
                    SessionManagerLogging.WriteErrorLogEntry("Reference to InstallationSet must not be null.");
                }

                else if (!new FileInfo(licenseFile).Exists)
                {
                    SessionManagerLogging.WriteErrorLogEntry("License file not found.");
                }

                else
                {
                    using (StreamReader sr = File.OpenText(licenseFile))
                    {
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();

                            if (line != null)
                            {
                                line = line.Trim();

                                if (!SkipLine(line))
                                {
                                    TokenizeLineAndAddLicense(installationSet, line, rawMode);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SessionManagerLogging.WriteExceptionLogEntry(
                    true, "An error occurred while processing license file.", e);
            }
        }

        /// <summary>
        /// A valid line has six comma-separated tokens. The first is name:kind, then the date, an
        /// unused token, info, the ID token and the version. A leading "#" marks the line inactive.
        /// </summary>
        private static void TokenizeLineAndAddLicense(InstallationSet installationSet, string line, bool rawMode)
        {
            const string comment = "#";
            string lineTrimmed = line.Trim();

            bool active = true;

            if (lineTrimmed.StartsWith(comment))
            {
                active = false;
                lineTrimmed = lineTrimmed.Substring(comment.Length).Trim();
            }

            string[] tokens = lineTrimmed.Split(',');

            if (tokens.GetLength(0) != 6)
            {
                SessionManagerLogging.WriteErrorLogEntry("Ignoring invalid line in license file: '" + line + "'.");
                return;
            }

            string[] temp = tokens[0].Split(':');

            if (temp.GetLength(0) != 2)
            {
                SessionManagerLogging.WriteErrorLogEntry("Ignoring invalid line in license file: '" + line + "'.");
                return;
            }

            string licenseName = temp[0].Trim();
            string licenseKind = temp[1].Trim();
            string date = tokens[1].Trim();
            string info = tokens[3].Trim();
            tokens[4] = tokens[4].Trim();

            // Three characters at least ensure that index 1 exists. Its character picks the type,
            // and Trim strips "#" and that letter from both ends; for example, "#W42" gives WIBU
            // with ID "42".
            if (tokens[4].Length < 3)
            {
                SessionManagerLogging.WriteErrorLogEntry("Ignoring invalid line in license file: '" + line + "'.");
                return;
            }

            string licenseIdentificationNumber;
            string licenseType;

            switch (tokens[4][1])
            {
                case 'N':
                    licenseType = "FlexNet";
                    licenseIdentificationNumber = tokens[4].Trim('#', 'N');
                    break;

                case 'F':
                    licenseType = "Free License";
                    licenseIdentificationNumber = tokens[4].Trim('#', 'F');
                    break;

                case 'W':
                    licenseType = "WIBU";
                    licenseIdentificationNumber = tokens[4].Trim('#', 'W');
                    break;

                default:
                    SessionManagerLogging.WriteErrorLogEntry("Ignoring invalid line in license file: '" + line + "'.");
                    return;
            }

            string version = tokens[5].Trim();

            // Raw mode keeps inactive lines and makes no duplicate check. Normal mode drops
            // inactive lines and skips any license already matched by
            // LicenseExistsInInstallationSet.
            if (rawMode)
            {
                License lic = installationSet.AddLicenseAccessor();

                lic.Name = licenseName;
                lic.ExpirationDate = date;
                lic.IdentificationNumber = licenseIdentificationNumber;
                lic.Version = version;
                lic.Info = info;
                lic.Type = licenseType;
                lic.Kind = licenseKind;
                lic.IsActive = active;
                lic.IsExpired = IsExpired(date);
            }
            else
            {
                if (active && !LicenseExistsInInstallationSet(
                        installationSet, licenseName, version, licenseIdentificationNumber, licenseType))
                {
                    License lic = installationSet.AddLicense();
                    lic.Name = licenseName;
                    lic.ExpirationDate = date;
                    lic.IdentificationNumber = licenseIdentificationNumber;
                    lic.Version = version;
                    lic.Info = info;
                    lic.Type = licenseType;
                    lic.Kind = licenseKind;
                    lic.IsActive = active;
                    lic.IsExpired = IsExpired(date);
                }
            }
        }

        /// <summary>
        /// Only name, version, ID and type are compared, so two lines that differ just in date,
        /// kind or info count as one, and the first one kept wins.
        /// </summary>
        private static bool LicenseExistsInInstallationSet(
            InstallationSet installationSet,
            string name,
            string version,
            string licenseIdentificationNumber,
            string type)
        {
            bool exists = false;

            foreach (License lic in installationSet.Licenses)
            {
                if ((lic.Name == name) && (lic.Version == version) &&
                    (lic.IdentificationNumber == licenseIdentificationNumber) && (lic.Type == type))
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        private static bool SkipLine(string line)
        {
            bool skip = false;
            // Lines arrive trimmed, so this skips blank and whitespace-only lines; all others go
            // to the tokenizer, which logs the invalid ones.
            skip |= string.IsNullOrEmpty(line);

            return skip;
        }

        private static DateTime? ExpirationDateToDateTime(string expirationDate)
        {
            DateTime? expirationDateAsDateTime = null;

            if (!string.IsNullOrEmpty(expirationDate))
            {
                DateTime result;
                // The date is parsed with en-US formats, so the result does not depend on the
                // machine's culture.
                System.Globalization.DateTimeFormatInfo dateTimeFormat = CultureInfo.GetCultureInfo("en-US").DateTimeFormat;
                if (DateTime.TryParse(expirationDate, dateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out result))
                {
                    expirationDateAsDateTime = result;
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(string.Format("Failed parsing expiration date: '{0}'", expirationDate));
                }
            }

            return expirationDateAsDateTime;
        }

        /// <summary>
        /// An empty date never expires. An unparsable one counts as expired and is logged twice,
        /// here and in ExpirationDateToDateTime. A parsed date is compared with the local
        /// DateTime.Now.
        /// </summary>
        private static bool IsExpired(string expirationDate)
        {
            if (string.IsNullOrEmpty(expirationDate))
            {
                return false;
            }

            DateTime? exp = ExpirationDateToDateTime(expirationDate);
            if (exp.HasValue)
            {
                return exp < DateTime.Now;
            }

            SessionManagerLogging.WriteErrorLogEntry(string.Format("Failed parsing expiration date: '{0}'", expirationDate));
            return true;
        }

        internal static void AddLicensesFromLicenseDspFile(InstallationSet installationSet, string licenseFilePath)
        {
            if (installationSet == null)
            {
                throw new ArgumentNullException("installationSet", "Internal error.");
            }

            // A missing file is neither recorded nor parsed. Duplicates are detected by the exact
            // path string, which prevents adding the same file's licenses twice.
            if (File.Exists(licenseFilePath))
            {
                if (!installationSet.LicenseFilePaths.Contains(licenseFilePath))
                {
                    installationSet.LicenseFilePaths.Add(licenseFilePath);
                    AssembleInformationByParsingLicenseDspFile(installationSet, licenseFilePath, false);
                }
            }
        }

        /// <summary>
        /// Covers only files already registered through AddLicensesFromLicenseDspFile.
        /// </summary>
        internal static void AddLicenseAccessorssForLicenseDspFiles(InstallationSet installationSet)
        {
            if (installationSet == null)
            {
                throw new ArgumentNullException("installationSet", "Internal error.");
            }

            List<string> licenseFilePaths = installationSet.LicenseFilePaths;

            foreach (string filePath in licenseFilePaths)
            {
                AssembleInformationByParsingLicenseDspFile(installationSet, filePath, true);
            }
        }
    }
}
