/*
 * Extension helpers that answer questions about installation sets and their products, check
 * version ranges, and pick the .NET runtime files used by the Matlab integration. The version
 * checks compare MajorVersion and MinorVersion against a fixed threshold for one or two
 * InstallationSetKind values, and return false for every other kind. For the .NET side,
 * RequiredMatlabDotNetCoreVersion parses one set's moniker, and the list helpers reduce several
 * sets to one requirement. The GetBestMatching methods then map a version to the highest available
 * runtime-config folder that does not exceed it. Several interface overloads cast to
 * InstallationSet and forward to the concrete overloads.
 */
namespace torneTec.SessionManager
{
    using torneTec.SessionManager.Interfaces.Enums;
    using torneTec.SessionManager.Services;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Provides general extension methods, which should be used by more than one class.
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>
        /// True only when value is non-null and its runtime type is InstallationSet, in which case
        /// the concrete SupportsActivation property decides. Any other IInstallationSet
        /// implementation yields false rather than an exception.
        /// </summary>
        internal static bool SupportsActivation(this Interfaces.IInstallationSet value)
        {
            return value != null && value is InstallationSet && (value as InstallationSet).SupportsActivation;
        }

        /// <summary>
        /// Scans Products for a product whose UniqueName equals "tl_base", ignoring case via
        /// ToLower, and stops at the first hit. An empty product list gives false, while a null
        /// value, Products list or UniqueName makes the loop throw.
        /// </summary>
        internal static bool ContainsTargetLink(this Interfaces.IInstallationSet value)
        {
            bool containsTargetLink = false;

            foreach (Interfaces.IProduct product in value.Products)
            {
                if (product.UniqueName.ToLower() == "tl_base")
                {
                    containsTargetLink = true;
                    break;
                }
            }

            return containsTargetLink;
        }

        /// <summary>
        /// Same scan as ContainsTargetLink, but for the UniqueName "tl_blockset". It checks only
        /// this product's presence and is independent of ContainsTargetLink.
        /// </summary>
        internal static bool ContainsTargetLinkBS(this Interfaces.IInstallationSet value)
        {
            bool containsTargetLinkBS = false;

            foreach (Interfaces.IProduct product in value.Products)
            {
                if (product.UniqueName.ToLower() == "tl_blockset")
                {
                    containsTargetLinkBS = true;
                    break;
                }
            }

            return containsTargetLinkBS;
        }

        /// <summary>
        /// Same scan for the UniqueName "modelcompare". Only the product side is lowercased, so the
        /// literal must stay lowercase to ever match.
        /// </summary>
        internal static bool ContainsModelCompare(this Interfaces.IInstallationSet value)
        {
            bool containsModelCompare = false;

            foreach (Interfaces.IProduct product in value.Products)
            {
                if (product.UniqueName.ToLower() == "modelcompare")
                {
                    containsModelCompare = true;
                    break;
                }
            }

            return containsModelCompare;
        }

        /// <summary>
        /// Only RCPAndHIL sets can return true, so this is not the plain negation of
        /// IsRCPAndHILLess141: an RCPandHILONLY set counts as less there and still gives false
        /// here. Example: 14.0 gives false, while 14.1 and 15.0 give true.
        /// </summary>
        internal static bool IsRCPAndHILGreaterEqual141(this Interfaces.IInstallationSet value)
        {
            bool isRCPAndHILGreaterEqual141 = false;

            if (value.Type == InstallationSetKind.RCPAndHIL)
            {
                isRCPAndHILGreaterEqual141 = !value.IsRCPAndHILLess141();
            }

            return isRCPAndHILGreaterEqual141;
        }

        /// <summary>
        /// Same pattern as IsRCPAndHILGreaterEqual141 with the 7.2 threshold. For an RCPAndHIL set,
        /// 7.1 gives false and 7.2 or 8.0 give true; every other kind gives false.
        /// </summary>
        internal static bool IsRCPAndHILGreaterEqual72(this Interfaces.IInstallationSet value)
        {
            bool isRCPAndHILGreaterEqual72 = false;

            if (value.Type == InstallationSetKind.RCPAndHIL)
            {
                isRCPAndHILGreaterEqual72 = !value.IsRCPAndHILLess72();
            }

            return isRCPAndHILGreaterEqual72;
        }

        /// <summary>
        /// Compares the major number first and reads the minor number only when major equals 14, so
        /// 13.9 and 14.0 count as less while 14.1 does not. All kinds other than the two RCP ones
        /// return false.
        /// </summary>
        internal static bool IsRCPAndHILLess141(this Interfaces.IInstallationSet value)
        {
            bool isRCPAndHILLess141 = false;

            if (value.Type == InstallationSetKind.RCPAndHIL)
            {
                if (value.MajorVersion < 14)
                {
                    isRCPAndHILLess141 = true;
                }
                else if (value.MajorVersion == 14 && value.MinorVersion < 1)
                {
                    isRCPAndHILLess141 = true;
                }
            }
            else if (value.Type == InstallationSetKind.RCPandHILONLY)
            {
                // RCPandHILONLY sets are treated as below the threshold without reading their
                // version numbers.
                isRCPAndHILLess141 = true;
            }

            return isRCPAndHILLess141;
        }

        /// <summary>
        /// Mirror of IsRCPAndHILLess141 with the 7.2 threshold: 6.x, 7.0 and 7.1 are less, 7.2 is
        /// not. RCPandHILONLY is always less, and other kinds never are.
        /// </summary>
        internal static bool IsRCPAndHILLess72(this Interfaces.IInstallationSet value)
        {
            bool isRCPAndHILLess72 = false;

            if (value.Type == InstallationSetKind.RCPAndHIL)
            {
                if (value.MajorVersion < 7)
                {
                    isRCPAndHILLess72 = true;
                }
                else if (value.MajorVersion == 7 && value.MinorVersion < 2)
                {
                    isRCPAndHILLess72 = true;
                }
            }
            else if (value.Type == InstallationSetKind.RCPandHILONLY)
            {
                isRCPAndHILLess72 = true;
            }

            return isRCPAndHILLess72;
        }

        /// <summary>
        /// Applies the 2.2 threshold only to MotionDeskAutomation sets, e.g. 1.9 and 2.1 give true
        /// and 2.2 gives false. Any other kind returns false, so the result only means something
        /// together with the kind.
        /// </summary>
        internal static bool IsMOCLess22(this Interfaces.IInstallationSet value)
        {
            bool isMOCLess22 = false;

            if (value.Type == InstallationSetKind.MotionDeskAutomation)
            {
                if (value.MajorVersion < 2)
                {
                    isMOCLess22 = true;
                }
                else if (value.MajorVersion == 2 && value.MinorVersion < 2)
                {
                    isMOCLess22 = true;
                }
            }

            return isMOCLess22;
        }

        /// <summary>
        /// Applies the 1.2 threshold to PythonExtension sets only: 0.x, 1.0 and 1.1 are less, 1.2
        /// is not.
        /// </summary>
        internal static bool IsPyExtLess12(this Interfaces.IInstallationSet value)
        {
            bool isPyExtLess12 = false;

            if (value.Type == InstallationSetKind.PythonExtension)
            {
                if (value.MajorVersion < 1)
                {
                    isPyExtLess12 = true;
                }
                else if (value.MajorVersion == 1 && value.MinorVersion < 2)
                {
                    isPyExtLess12 = true;
                }
            }

            return isPyExtLess12;
        }

        /// <summary>
        /// Applies the 3.5 threshold, checked only when the kind is SystemLinkServer; other kinds
        /// return false.
        /// </summary>
        internal static bool IsAUDLess35(this Interfaces.IInstallationSet value)
        {
            bool isAUDLess35 = false;

            if (value.Type == InstallationSetKind.SystemLinkServer)
            {
                if (value.MajorVersion < 3)
                {
                    isAUDLess35 = true;
                }
                else if (value.MajorVersion == 3 && value.MinorVersion < 5)
                {
                    isAUDLess35 = true;
                }
            }

            return isAUDLess35;
        }

        /// <summary>
        /// Applies the 3.3 threshold to both the TargetLink and TargetLinkNoMathLib kinds, e.g. 3.2
        /// gives true and 3.3 gives false.
        /// </summary>
        internal static bool IsTLLess33(this Interfaces.IInstallationSet value)
        {
            bool isTLLess33 = false;

            if (value.Type == InstallationSetKind.TargetLink || value.Type == InstallationSetKind.TargetLinkNoMathLib)
            {
                if (value.MajorVersion < 3)
                {
                    isTLLess33 = true;
                }
                else if (value.MajorVersion == 3 && value.MinorVersion < 3)
                {
                    isTLLess33 = true;
                }
            }

            return isTLLess33;
        }

        /// <summary>
        /// Applies the 1.3 threshold to Synect sets only, e.g. 1.2 gives true and 1.3 gives false.
        /// </summary>
        internal static bool IsSynectLess13(this Interfaces.IInstallationSet value)
        {
            bool isSynectLess13 = false;

            if (value.Type == InstallationSetKind.Synect)
            {
                if (value.MajorVersion < 1)
                {
                    isSynectLess13 = true;
                }
                else if (value.MajorVersion == 1 && value.MinorVersion < 3)
                {
                    isSynectLess13 = true;
                }
            }

            return isSynectLess13;
        }

        /// <summary>
        /// Each listed kind is supported when its version is not below that kind's threshold.
        /// Negating the helpers is meaningful only because the switch has already fixed the kind;
        /// on their own they return false for any other kind. Kinds without a case, RCPandHILONLY
        /// included, fall through to false.
        /// </summary>
        internal static bool SupportsPreferredMatlab(this Interfaces.IInstallationSet value)
        {
            switch (value.Type)
            {
                case InstallationSetKind.RCPAndHIL:
                    return !value.IsRCPAndHILLess72();
                case InstallationSetKind.MotionDeskAutomation:
                    return !value.IsMOCLess22();
                case InstallationSetKind.PythonExtension:
                    return !value.IsPyExtLess12();
                case InstallationSetKind.SystemLinkServer:
                    return !value.IsAUDLess35();
                case InstallationSetKind.Synect:
                    return !value.IsSynectLess13();
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as one product has DependsOnMatlab set; an empty product list gives
        /// false.
        /// </summary>
        internal static bool DependsOnMatlab(this Interfaces.IInstallationSet value)
        {
            foreach (Interfaces.IProduct product in value.Products)
            {
                if (product.DependsOnMatlab)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if this InstallationSet has .zip archives that are encrypted.
        /// </summary>
        /// <returns>Flag if there are encrypted archives.</returns>
        internal static bool HasEncryptedArchives(this Interfaces.IInstallationSet value)
        {
            // The cast makes this call bind to the InstallationSet overload below instead of
            // recursing. A value of another type throws InvalidCastException here, which is logged
            // and turned into false.
            try
            {
                return ((InstallationSet)value).HasEncryptedArchives();
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(HasEncryptedArchives));
            }

            return false;
        }

        /// <summary>
        /// The as-cast selects the InstallationSet overload. A value of another type reaches that
        /// overload as null, and its first property read then throws, with nothing here to catch
        /// it.
        /// </summary>
        internal static bool RequiresNetCoreInMatlab(this Interfaces.IInstallationSet value) => (value as InstallationSet).RequiresNetCoreInMatlab();

        /// <summary>
        /// Returns the InstallationSets of the same type.
        /// </summary>
        /// <returns>The list of InstallationSets of the same type.</returns>
        internal static List<InstallationSet> GetInstallationSetsOfSameType(this InstallationSet value)
        {
            // Collects every set known to the owning SessionManager whose Type equals value.Type,
            // value itself included. The result is a new list, so callers can change it without
            // affecting the SessionManager.
            List<InstallationSet> sameTypeInstSets = new List<InstallationSet>();

            foreach (InstallationSet instSet in value.SessionManager.InstallationSets)
            {
                if (instSet.Type == value.Type)
                {
                    sameTypeInstSets.Add(instSet);
                }
            }

            return sameTypeInstSets;
        }

        /// <summary>
        /// Returns the siblings of this InstallationSet.
        /// </summary>
        /// <returns>The list of siblings of this InstallationSet.</returns>
        internal static List<InstallationSet> GetSiblings(this InstallationSet value)
        {
            // Starts from all sets of the same type, then removes each one whose RootDirectory
            // matches value's, ignoring case. This drops value itself and any other entry that
            // points at the same folder.
            List<InstallationSet> siblings = value.GetInstallationSetsOfSameType();
            siblings.RemoveAll(x => x.RootDirectory.PathEquals(value.RootDirectory));

            return siblings;
        }

        /// <summary>
        /// Returns a flag whether any of Products of the InstallationSet is running.
        /// </summary>
        /// <returns>True, if the InstallationSet has running Products, otherwise false.</returns>
        internal static bool HasRunningProducts(this InstallationSet value)
        {
            // Without an installation-set plugin no product state is available, so the method
            // reports false.
            Interfaces.Plugins.IInstallationSet instSetPlugin = value.InstallationSetPlugin;

            if (instSetPlugin != null)
            {
                foreach (Product product in value.Products)
                {
                    // Looks each product up in the plugin by UniqueName; a product the plugin does
                    // not know comes back null and is skipped rather than counted as running.
                    Interfaces.Plugins.IProduct prod = instSetPlugin.GetProduct(product.UniqueName);

                    if (prod != null)
                    {
                        if (prod.IsRunning)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if this InstallationSet has .zip archives that are encrypted.
        /// </summary>
        /// <returns>Flag if there are encrypted archives.</returns>
        internal static bool HasEncryptedArchives(this InstallationSet value)
        {
            try
            {
                // Returns on the first product whose EncryptedArchives collection is non-empty. An
                // exception while reading the products is logged, and the method falls back to
                // false.
                foreach (Product product in value.Products)
                {
                    if (product.EncryptedArchives.Count > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(HasEncryptedArchives));
            }

            return false;
        }

        /// <summary>
        /// Returns the .zip archives of this InstallationSet that are encrypted.
        /// </summary>
        /// <returns>List of archives that are encrypted.</returns>
        internal static List<EncryptedArchive> GetEncryptedArchives(this InstallationSet value)
        {
            // Flattens the EncryptedArchives of all products into one new list. If reading fails
            // part way, the archives gathered before the exception are still returned after
            // logging.
            List<EncryptedArchive> encryptedArchives = new List<EncryptedArchive>();

            try
            {
                foreach (Product product in value.Products)
                {
                    encryptedArchives.AddRange(product.EncryptedArchives);
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(GetEncryptedArchives));
            }

            return encryptedArchives;
        }

        internal static string DetermineDecryptionLogFileName(this InstallationSet value)
        {
            // Builds the name from the set's Guid alone, so each set gets its own decryption log
            // name and repeated calls for one set give the same name.
            return $"ArchiveDecryption_{value.Guid}";
        }

        internal static Version GetReleaseVersion(this InstallationSet value)
        {
            // Uses only the major and minor numbers, e.g. 14.1.2 yields Version 14.1; the
            // maintenance and build numbers are dropped.
            return new Version(value.MajorVersion, value.MinorVersion);
        }

        internal static string GetVersion(this InstallationSet value)
        {
            // Leaves the formatting of the five version parts to
            // VersionHelper.CreateVersionString, which the product overloads below also use.
            return VersionHelper.CreateVersionString(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion, value.Version);
        }

        internal static bool HasWriteAccessForActivation(this InstallationSet value, bool considerConflictingPrograms = true)
        {
            // Passes the set's ActivationRequiresAdmin flag to the shared PreconditionRequest
            // check; considerConflictingPrograms defaults to true.
            return PreconditionRequest.Instance.DetermineCurrentInstallationWriteAccess(value.ActivationRequiresAdmin, considerConflictingPrograms);
        }

        internal static bool HasWriteAccessForRestore(this InstallationSet value, bool considerConflictingPrograms = true)
        {
            // Performs the same check as for activation, but driven by RestoreRequiresAdmin.
            return PreconditionRequest.Instance.DetermineCurrentInstallationWriteAccess(value.RestoreRequiresAdmin, considerConflictingPrograms);
        }

        internal static Version RequiredMatlabDotNetCoreVersion(this InstallationSet value)
        {
            try
            {
                // Parses only monikers that start with "net" and not with "net481". A null or
                // empty moniker, "any" or any other value returns null through the final line.
                if (!string.IsNullOrEmpty(value.MatlabDotNetTargetFramework) && value.MatlabDotNetTargetFramework.StartsWith("net") && !value.MatlabDotNetTargetFramework.StartsWith("net481"))
                {
                    // Strips the three-letter "net" prefix and parses the rest, e.g. "net8.0"
                    // becomes Version 8.0. A remainder without a dot, such as "8" from "net8", is
                    // rejected by the Version constructor and ends in the catch block.
                    return new Version(value.MatlabDotNetTargetFramework.Remove(0, 3));
                }
            }
            catch (Exception ex)
            {
                // Logs both the exception and the raw property value, so the moniker that failed
                // to parse can be seen; the method then returns null.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, "Method will return null.", ex, nameof(RequiredMatlabDotNetCoreVersion));
                SessionManagerLogging.WriteErrorLogEntry(typeof(ExtensionMethods), $"Additional error info: Value of property '{nameof(InstallationSet.MatlabDotNetTargetFramework)}' is '{value.MatlabDotNetTargetFramework}'.", nameof(RequiredMatlabDotNetCoreVersion));
            }

            return null;
        }

        internal static bool RequiresNetCoreInMatlab(this InstallationSet value)
        {
            // True for any non-empty moniker except exactly "net481" and "any" in any casing. The
            // "net481" comparison is case-sensitive, while "any" is compared after lowercasing.
            return !string.IsNullOrEmpty(value.MatlabDotNetTargetFramework) && value.MatlabDotNetTargetFramework != "net481" && value.MatlabDotNetTargetFramework.ToLower() != "any";
        }

        internal static bool RequiresNetFrameworkInMatlab(this InstallationSet value)
        {
            // True only for a missing or empty moniker or exactly "net481". For "any", both this
            // method and RequiresNetCoreInMatlab return false.
            return string.IsNullOrEmpty(value.MatlabDotNetTargetFramework) || value.MatlabDotNetTargetFramework == "net481";
        }

        internal static string GetRequiredDotNetVersion(this InstallationSet value)
        {
            // Wraps the single set in a one-element list, so the list overload applies the same
            // rules to it.
            return new List<InstallationSet>() { value }.GetRequiredDotNetVersion();
        }

        internal static void GetHighestRequiredMatlabDotNetCoreVersion(this List<InstallationSet> value, out Version highestNetCoreVersion, out bool netFrameworkRequired)
        {
            // Sets the out parameters first, so an empty list leaves the caller with null and
            // false.
            highestNetCoreVersion = null;
            netFrameworkRequired = false;

            var versions = new List<Version>();

            foreach (var installationSet in value)
            {
                Version version = installationSet.RequiredMatlabDotNetCoreVersion();

                if (version != null)
                {
                    versions.Add(version);
                }
                else if (installationSet.MatlabDotNetTargetFramework?.ToLower() != "any")
                {
                    // A set that yields no .NET version marks .NET Framework as required unless
                    // its moniker is "any". This covers a null or empty moniker, "net481" and
                    // unparseable values. The null-conditional stops a null moniker from throwing,
                    // and null is not equal to "any".
                    netFrameworkRequired = true;
                }
            }

            // Picks the largest collected version, or null when none was found. Example: the
            // monikers "net6.0", "net8.0" and null give 8.0 with netFrameworkRequired set to true.
            highestNetCoreVersion = versions.OrderByDescending(version => version).FirstOrDefault();
        }

        internal static string GetRequiredDotNetVersion(this List<InstallationSet> value)
        {
            string requiredDotNetVersion = string.Empty;

            try
            {
                if (value.Count > 0)
                {
                    value.GetHighestRequiredMatlabDotNetCoreVersion(out Version highestNetCoreVersion, out bool netFrameworkRequired);

                    if (highestNetCoreVersion != null)
                    {
                        // A .NET version takes precedence over the framework flag, and only its
                        // major part is shown, so 8.0 becomes ".NET 8".
                        requiredDotNetVersion = $".NET {highestNetCoreVersion.Major}";
                    }
                    else if(netFrameworkRequired)
                    {
                        // Reached only when no set yields a .NET version and at least one moniker
                        // is not "any". When every set is "any", or the list is empty, the result
                        // stays an empty string.
                        requiredDotNetVersion = ".NET Framework";
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(GetRequiredDotNetVersion));
            }

            return requiredDotNetVersion;
        }
        /// <summary>
        /// Builds a concrete product's display version from the same five parts that
        /// InstallationSet.GetVersion uses.
        /// </summary>
        internal static string CreateVersionString(this Product value)
        {
            return VersionHelper.CreateVersionString(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion, value.Version);
        }

        /// <summary>
        /// Interface variant with identical formatting, so both product types display the same way.
        /// </summary>
        internal static string CreateVersionString(this Interfaces.IProduct value)
        {
            return VersionHelper.CreateVersionString(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion, value.Version);
        }

        internal static InstallationSet GetInstallationSet(this InstallationSetServer value, string rootDir)
        {
            // A null or empty root directory never matches, so the method returns null without
            // scanning.
            if (string.IsNullOrEmpty(rootDir))
            {
                return null;
            }

            foreach (Interfaces.IInstallationSet instSet in value.InstallationSets)
            {
                // Compares ignoring case, like PathEquals, and the first matching set wins. A
                // match that is not an InstallationSet comes back as null through the as-cast.
                if (rootDir.Equals(instSet.RootDirectory, StringComparison.InvariantCultureIgnoreCase))
                {
                    return instSet as InstallationSet;
                }
            }

            return null;
        }

        internal static InstallationSet GetActiveInstallationSet(this InstallationSetServer value, Interfaces.Enums.InstallationSetKind type)
        {
            // Returns the first set that is both of the requested type and active. It returns null
            // when no set qualifies, or when the match is not an InstallationSet.
            foreach (Interfaces.IInstallationSet instSet in value.InstallationSets)
            {
                if (instSet.Type == type && instSet.IsActive)
                {
                    return instSet as InstallationSet;
                }
            }

            return null;
        }

        internal static string OptionalAttribute(this XElement element, string attributeName)
        {
            // A missing attribute and one present with an empty value both give an empty string,
            // so callers cannot tell them apart.
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return attribute.Value;
            }
            else
            {
                return string.Empty;
            }
        }

        internal static int OptionalIntAttribute(this XElement element, string attributeName, int defaultValue)
        {
            int value = defaultValue;
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                // The default applies only when the attribute is missing. A present attribute must
                // hold a valid int: int.Parse throws FormatException or OverflowException for text
                // such as "abc" or an empty value, and nothing here catches it.
                value = int.Parse(attribute.Value);
            }

            return value;
        }

        internal static bool PathEquals(this string firstPath, string secondPath)
        {
            // A plain string comparison that ignores case but does not normalize, so "C:\Tools"
            // equals "c:\tools" but not "C:\Tools\". firstPath must not be null.
            return firstPath.Equals(secondPath, StringComparison.InvariantCultureIgnoreCase);
        }

        internal static string OptionalStringAttribute(this XElement element, string attributeName, string defaultValue)
        {
            // Unlike OptionalAttribute, the fallback is chosen by the caller. An attribute that is
            // present with an empty value returns that empty value, not the default.
            string value = defaultValue;
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                value = attribute.Value;
            }

            return value;
        }

        internal static string ContentsToString(this List<string> value)
        {
            string valueString = string.Empty;

            foreach (string entry in value)
            {
                // Appends a comma and a space after every entry; the TrimEnd below then removes
                // the last separator.
                valueString += $"{entry}, ";
            }

            // TrimEnd strips all trailing commas and spaces, so ["a", "b"] gives "a, b" and an
            // empty list gives an empty string. If the last entry itself ends in commas or spaces,
            // those are removed too.
            return valueString.TrimEnd(new char[] { ',', ' ' });
        }

        /// <summary>
        /// Maps each known kind to its API type, and several kinds share one target. ControlDesk,
        /// RCPAutomation, PhsAutomation, BindingsCLR20 and the other automation kinds map to Other.
        /// HILIO and ConfigurationDeskImplementation map to ConfigurationDesk, and AutoSARClassic
        /// maps to AutoSar.
        /// </summary>
        internal static Interfaces.Enums.ApiInstallationType ToApiInstallationType(this InstallationSetKind value)
        {
            switch (value)
            {
                case InstallationSetKind.Other:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.ConfigurationDesk:
                    return Interfaces.Enums.ApiInstallationType.ConfigurationDesk;
                case InstallationSetKind.RCPandHILONLY:
                    return Interfaces.Enums.ApiInstallationType.RCPandHILONLY;
                case InstallationSetKind.RCPAndHIL:
                    return Interfaces.Enums.ApiInstallationType.RCPAndHIL;
                case InstallationSetKind.TargetLink:
                    return Interfaces.Enums.ApiInstallationType.TargetLink;
                case InstallationSetKind.MotionDeskAutomation:
                    return Interfaces.Enums.ApiInstallationType.MotionDeskAutomation;
                case InstallationSetKind.TargetLinkNoMathLib:
                    return Interfaces.Enums.ApiInstallationType.TargetLinkNoMathLib;
                case InstallationSetKind.CodeGeneratorForModularModels:
                    return Interfaces.Enums.ApiInstallationType.CodeGeneratorForModularModels;
                case InstallationSetKind.CommandLineTools:
                    return Interfaces.Enums.ApiInstallationType.CommandLineTools;
                case InstallationSetKind.ControlDesk:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.PHSAccess:
                    return Interfaces.Enums.ApiInstallationType.PhsAccess;
                case InstallationSetKind.AutoSAR:
                    return Interfaces.Enums.ApiInstallationType.AutoSar;
                case InstallationSetKind.PythonExtension:
                    return Interfaces.Enums.ApiInstallationType.PythonExtension;
                case InstallationSetKind.SystemLinkServer:
                    return Interfaces.Enums.ApiInstallationType.SystemLinkServer;
                case InstallationSetKind.AutomationDesk:
                    return Interfaces.Enums.ApiInstallationType.AutomationDesk;
                case InstallationSetKind.RCPAutomation:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.Synect:
                    return Interfaces.Enums.ApiInstallationType.Synect;
                case InstallationSetKind.PhsAutomation:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.AutoSARClassic:
                    return Interfaces.Enums.ApiInstallationType.AutoSar;
                case InstallationSetKind.HILIO:
                    return Interfaces.Enums.ApiInstallationType.ConfigurationDesk;
                case InstallationSetKind.BindingsCLR20:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.AutoSARService:
                    return Interfaces.Enums.ApiInstallationType.AutoSarService;
                case InstallationSetKind.ModelCompare:
                    return Interfaces.Enums.ApiInstallationType.ModelCompare;
                case InstallationSetKind.MluLM2M:
                    return Interfaces.Enums.ApiInstallationType.MlulM2m;
                case InstallationSetKind.PhsStandard:
                    return Interfaces.Enums.ApiInstallationType.PhsStandard;
                case InstallationSetKind.TwinCAT3Interface:
                    return Interfaces.Enums.ApiInstallationType.TwinCat3Interface;
                case InstallationSetKind.ConfigurationDeskImplementation:
                    return Interfaces.Enums.ApiInstallationType.ConfigurationDesk;
                case InstallationSetKind.SimulationTechnology:
                    return Interfaces.Enums.ApiInstallationType.SimulationTechnology;
                case InstallationSetKind.ControlDeskAutomation:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.ModelDeskAutomation:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.VeosAutomation:
                    return Interfaces.Enums.ApiInstallationType.Other;
                case InstallationSetKind.BindingsCLR40:
                    return Interfaces.Enums.ApiInstallationType.BindingsClr40;
                case InstallationSetKind.ConfigurationDeskSDK:
                    return Interfaces.Enums.ApiInstallationType.ConfigurationDeskSDK;
                case InstallationSetKind.AutomationDeskSDK:
                    return Interfaces.Enums.ApiInstallationType.AutomationDeskSDK;
                case InstallationSetKind.LibrariesCpp:
                    return Interfaces.Enums.ApiInstallationType.LibrariesCpp;
                case InstallationSetKind.LibrariesMatlabSim:
                    return Interfaces.Enums.ApiInstallationType.LibrariesMatlabSim;
                case InstallationSetKind.LibrariesMatlab:
                    return Interfaces.Enums.ApiInstallationType.LibrariesMatlab;
                case InstallationSetKind.PluginFramework:
                    return Interfaces.Enums.ApiInstallationType.PluginFramework;
                case InstallationSetKind.BfuBlockset:
                    return Interfaces.Enums.ApiInstallationType.BfuBlockset;
                case InstallationSetKind.VehicleComponentDescription:
                    return Interfaces.Enums.ApiInstallationType.VehicleComponentDescription;
                case InstallationSetKind.ScalExe:
                    return Interfaces.Enums.ApiInstallationType.ScalExe;
                case InstallationSetKind.AM:
                    return Interfaces.Enums.ApiInstallationType.AM;
                case InstallationSetKind.AMExample:
                    return Interfaces.Enums.ApiInstallationType.AMExample;
                case InstallationSetKind.AMDocu:
                    return Interfaces.Enums.ApiInstallationType.AMDocu;
            }

            // Kinds without a case above are logged as an error and returned as Undefined instead
            // of throwing, so adding an enum value needs a matching case here.
            SessionManagerLogging.WriteErrorLogEntry($"An error occurred at method ToInstallationType in class torneTec.SessionManager.ExtensionMethods: The value of the specified {nameof(InstallationSetKind)} parameter ('{value}') is unknown.");
            return Interfaces.Enums.ApiInstallationType.Undefined;
        }

        internal static string ToStringMajorMinor(this Version value)
        {
            // Formats only the major and minor numbers, e.g. Version 8.0.1 gives "8.0".
            return $"{value.Major}.{value.Minor}";
        }

        /// <summary>
        /// Finds the folder of the highest available runtime-config .NET version that does not
        /// exceed value. Example: with 6.0 and 8.0 available, a request for 7.0 gives the 6.0
        /// folder, 8.1 gives the 8.0 folder, and 5.0 gives null.
        /// </summary>
        internal static DirectoryInfo GetBestMatchingMatlabRuntimeConfigFolder(this Version value)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "Start.", nameof(GetBestMatchingMatlabRuntimeConfigFolder));
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Specified .NET version: '{value.ToStringMajorMinor()}'.", nameof(GetBestMatchingMatlabRuntimeConfigFolder));

                DirectoryInfo targetFolderInfo = null;

                // With the keys sorted in descending order, the first key not above value is the
                // best match, so the loop can stop there.
                foreach (KeyValuePair<Version, DirectoryInfo> pair in MatlabIntegrationManager.AvailableMatlabRuntimeConfigDotNetVersions().OrderByDescending(pair => pair.Key))
                {
                    if (pair.Key <= value)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Method will return this folder: '{pair.Value.FullName}'.", nameof(GetBestMatchingMatlabRuntimeConfigFolder));
                        targetFolderInfo = pair.Value;
                        break;
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"End.", nameof(GetBestMatchingMatlabRuntimeConfigFolder));

                // A normal run without a match returns null here; the log line after the catch
                // block is reached only after an exception.
                return targetFolderInfo;
            }
            catch(Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(GetBestMatchingMatlabRuntimeConfigFolder));
            }

            SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "No matching folder found. Method will return null.", nameof(GetBestMatchingMatlabRuntimeConfigFolder));
            return null;
        }

        /// <summary>
        /// Uses the same selection as GetBestMatchingMatlabRuntimeConfigFolder but returns the
        /// matched version key instead of its folder. For example, it returns 6.0 for a request of
        /// 7.0 when 6.0 and 8.0 are available.
        /// </summary>
        internal static Version GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion(this Version value)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "Start.", nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Specified .NET version: '{value.ToStringMajorMinor()}'.", nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));

                Version targetVersion = null;

                foreach (KeyValuePair<Version, DirectoryInfo> pair in MatlabIntegrationManager.AvailableMatlabRuntimeConfigDotNetVersions().OrderByDescending(pair => pair.Key))
                {
                    if (pair.Key <= value)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Method will return this folder: '{pair.Value.FullName}'.", nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));
                        targetVersion = pair.Key;
                        break;
                    }
                }

                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"End.", nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));

                return targetVersion;
            }
            catch (Exception ex)
            {
                // Any exception, including one raised while listing the available versions, is
                // logged, and the method returns null.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, ex, nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));
            }

            SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "No matching folder found. Method will return null.", nameof(GetBestMatchingAvailableMatlabRuntimeConfigDotNetVersion));
            return null;
        }

        /// <summary>
        /// Resolves the best matching folder first, then looks for the file named by
        /// Constants.MatlabRuntimeConfigFileName directly in that folder, since GetFiles with only
        /// a pattern does not search subfolders. No folder or no such file gives null and an error
        /// log entry.
        /// </summary>
        internal static FileInfo GetBestMatchingMatlabRuntimeConfig(this Version value)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "Start.", nameof(GetBestMatchingMatlabRuntimeConfig));
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Specified .NET version: '{value.ToStringMajorMinor()}'.", nameof(GetBestMatchingMatlabRuntimeConfig));

                FileInfo matlabRuntimeConfigInfo = null;

                DirectoryInfo targetFolderInfo = value.GetBestMatchingMatlabRuntimeConfigFolder();

                if(targetFolderInfo != null)
                {
                    // FirstOrDefault turns an empty search result into null instead of throwing.
                    matlabRuntimeConfigInfo = targetFolderInfo.GetFiles(Constants.MatlabRuntimeConfigFileName).FirstOrDefault();
                }

                if (matlabRuntimeConfigInfo != null)
                {
                    SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"For the specified .NET version the following runtime config file will be returned: '{matlabRuntimeConfigInfo.FullName}'.", nameof(GetBestMatchingMatlabRuntimeConfig));
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(typeof(ExtensionMethods), "No runtime config file found for the specified .NET version.", nameof(GetBestMatchingMatlabRuntimeConfig));
                }

                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"End.", nameof(GetBestMatchingMatlabRuntimeConfig));

                return matlabRuntimeConfigInfo;
            }
            catch (Exception ex)
            {
                // Exceptions, for example from reading the folder, are logged and lead to null.
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, "Method will return null.", ex, nameof(GetBestMatchingMatlabRuntimeConfig));
            }

            return null;
        }

        /// <summary>
        /// Performs the same lookup as GetBestMatchingMatlabRuntimeConfig, but for
        /// Constants.MatlabDotNetEnvFileName. For the same request, both files come from the same
        /// selected folder as long as the set of available versions does not change.
        /// </summary>
        internal static FileInfo GetBestMatchingMatlabDotNetEnv(this Version value)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), "Start.", nameof(GetBestMatchingMatlabDotNetEnv));
                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"Specified .NET version: '{value.ToStringMajorMinor()}'.", nameof(GetBestMatchingMatlabDotNetEnv));

                FileInfo matlabDotNetEnvInfo = null;

                DirectoryInfo targetFolderInfo = value.GetBestMatchingMatlabRuntimeConfigFolder();

                if (targetFolderInfo != null)
                {
                    // Searches only the top level of the selected folder for the dotnetenv file
                    // name; no match leaves the result null.
                    matlabDotNetEnvInfo = targetFolderInfo.GetFiles(Constants.MatlabDotNetEnvFileName).FirstOrDefault();
                }

                if (matlabDotNetEnvInfo != null)
                {
                    SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"For the specified .NET version the following dotnetenv file will be returned: '{matlabDotNetEnvInfo.FullName}'.", nameof(GetBestMatchingMatlabDotNetEnv));
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(typeof(ExtensionMethods), "No dotnetenv file found for the specified .NET version.", nameof(GetBestMatchingMatlabDotNetEnv));
                }

                SessionManagerLogging.WriteInfoLogEntry(typeof(ExtensionMethods), $"End.", nameof(GetBestMatchingMatlabDotNetEnv));

                return matlabDotNetEnvInfo;
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(typeof(ExtensionMethods), true, "Method will return null.", ex, nameof(GetBestMatchingMatlabDotNetEnv));
            }

            return null;
        }
    }
}
