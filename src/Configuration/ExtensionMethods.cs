/*
 * Extension methods over the configuration model that look up installations, products and
 * maintenance extensions, turn string version fields into System.Version values, and check version
 * restrictions. Version strings go through CreateVersion; Compare reduces two versions to a
 * ComparisonOperator, which IsRestrictionSatisfied then checks against a Required or Forbidden
 * rule. The Extension list helpers group items by their predecessor links: GetExtensionChains
 * starts one chain at each item without predecessors, and GetExtensionChain fills it. No state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SessionManager.InstallationExtensions;

namespace torneTec.SessionManager.Configuration
{
    internal static class ExtensionMethods
    {
        internal static InstallationSet GetInstallationSet(this InstallationSetServer value,
            InstallationConfigurationInfo installationConfiguration)
        {
            // List.Find returns the first set whose Guid matches the configured ID, ignoring case,
            // or null when none matches.
            return value.InstallationSets.Find(
                inst => String.Compare(inst.Guid, installationConfiguration.ID, StringComparison.OrdinalIgnoreCase) == 0);
        }

        internal static ExtensionKind ToConfigurationExtensionKind(this torneTec.SessionManager.Interfaces.Enums.ExtensionKind value)
        {
            switch (value)
            {
                case Interfaces.Enums.ExtensionKind.Patch:
                    return ExtensionKind.Patch;
                case Interfaces.Enums.ExtensionKind.Hotfix:
                    return ExtensionKind.Hotfix;
                case Interfaces.Enums.ExtensionKind.ServicePack:
                    return ExtensionKind.ServicePack;
                case Interfaces.Enums.ExtensionKind.AddOn:
                    return ExtensionKind.AddOn;
            }

            // Any value outside the four handled cases, such as Undefined, is logged and then
            // treated as Patch, so callers never get an unmapped value.
            SessionManagerLogging.WriteErrorLogEntry(typeof(torneTec.SessionManager.ExtensionMethods), $"Enum value {value} can not be mapped to a Configuration.ExtensionKind value. Method will return the ExtensionKind.Patch (default value).", nameof(ToConfigurationExtensionKind));
            return ExtensionKind.Patch;
        }

        internal static InstallationConfigurationInfo FindInstallation(this InstallationsConfiguration value, string guid)
        {
            // The last character of guid is dropped and installations are matched by prefix,
            // ignoring case. For example, "abc1" becomes "abc", which matches an ID of "ABC7". An
            // empty guid makes Remove throw ArgumentOutOfRangeException. The first match in list
            // order wins.
            string guidWithoutMinorVersion = guid.Remove(guid.Length - 1);
            foreach(InstallationConfigurationInfo instInfo in value.Configuration.Installations)
            {
                if(instInfo.ID.StartsWith(guidWithoutMinorVersion, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return instInfo;
                }
            }
            return null;
        }
        internal static bool ContainsInstallation(this InstallationsConfiguration value, string guid)
        {
            // Uses the same prefix rule as FindInstallation, so the last character of guid is not
            // compared.
            return value.FindInstallation(guid) != null ;
        }

        internal static ProductConfigurationInfo FindProduct(this InstallationConfigurationInfo value, string uniqueName)
        {
            foreach (ProductConfigurationInfo prodInfo in value.Configuration.Products)
            {
                // An exact, case-sensitive match; the first product in list order is returned.
                if (prodInfo.UniqueName == uniqueName)
                {
                    return prodInfo;
                }
            }
            return null;
        }
        internal static bool HasProduct(this InstallationConfigurationInfo value, string uniqueName)
        {
            return value.FindProduct(uniqueName) != null;
        }

        internal static bool HasExtension(this InstallationConfigurationInfo value, Version version)
        {
            foreach (ProductConfigurationInfo prodInfo in value.Configuration.Products)
            {
                foreach (MaintenanceExtensionConfigurationInfo extInfo in prodInfo.Configuration.MaintenanceExtensions)
                {
                    // Version's == treats two nulls as equal, so a null version matches extensions
                    // whose MajorVersion is not specified.
                    if (version == extInfo.GetVersion())
                    {
                        // When IsInstalled was never specified, the extension counts as installed.
                        // Only the first extension with a matching version, across all products,
                        // decides the result.
                        return !extInfo.Configuration.IsInstalledSpecified ? true : extInfo.Configuration.IsInstalled;
                    }
                }
            }
            return false;
        }

        internal static Version GetVersion(this MaintenanceExtensionConfigurationInfo value)
        {
            // Without a major version there is no Version, and callers get null.
            if (value.MajorVersionSpecified)
            {
                return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
            }
            return null;
        }

        internal static Version CreateVersion(this string majorVersion, string minorVersion,
            string maintenanceVersion, string buildVersion)
        {
            // A failed TryParse leaves the component at 0, so ("2", "x", null, "7") gives 2.0.0.7.
            // The major part uses Convert.ToInt32, which turns null into 0 but throws
            // FormatException on text that is not a number. A negative component makes the Version
            // constructor throw ArgumentOutOfRangeException.
            int.TryParse(minorVersion, out int minor);
            int.TryParse(maintenanceVersion, out int maintenance);
            int.TryParse(buildVersion, out int build);
            return new Version(Convert.ToInt32(majorVersion), minor, maintenance, build);
        }

        internal static ComparisonOperator Compare(this Version value, Version versionToCompare)
        {
            if (value < versionToCompare)
            {
                return ComparisonOperator.lt;
            }
            else if (value > versionToCompare)
            {
                return ComparisonOperator.gt;
            }
            if (value == versionToCompare)
            {
                return ComparisonOperator.eq;
            }
            else if (value <= versionToCompare)
            {
                return ComparisonOperator.le;
            }
            return ComparisonOperator.ge;
        }

        /// <summary>
        /// Required is met only when the relation named by comparisonOperator holds for value.
        /// Forbidden is met only when it does not hold. Any other restriction is always met.
        /// Example: for value gt, Required ge is met, while Forbidden ge is not, because ge
        /// counts both eq and gt.
        /// </summary>
        internal static bool IsRestrictionSatisfied(this ComparisonOperator value, Restriction restriction, ComparisonOperator comparisonOperator)
        {
            if (restriction == Restriction.Required)
            {
                // Each clause lists the results that break the rule for one operator. For example,
                // Required le fails only on gt, and Required ne fails only on eq.
                if ((comparisonOperator == ComparisonOperator.ne && value == ComparisonOperator.eq) ||
                    (comparisonOperator == ComparisonOperator.eq && value != ComparisonOperator.eq) ||
                    (comparisonOperator == ComparisonOperator.gt && value != ComparisonOperator.gt) ||
                    (comparisonOperator == ComparisonOperator.lt && value != ComparisonOperator.lt) ||
                    (comparisonOperator == ComparisonOperator.ge && (value != ComparisonOperator.eq && value != ComparisonOperator.gt)) ||
                    (comparisonOperator == ComparisonOperator.le && (value != ComparisonOperator.eq && value != ComparisonOperator.lt)))
                {
                    return false;
                }
            }
            if (restriction == Restriction.Forbidden)
            {
                // Under Forbidden, ge fails for anything but lt, and le fails for anything but gt.
                // This mirrors the ge and le rules used for Required.
                if ((comparisonOperator == ComparisonOperator.ne && value != ComparisonOperator.eq) ||
                    (comparisonOperator == ComparisonOperator.eq && value == ComparisonOperator.eq) ||
                    (comparisonOperator == ComparisonOperator.gt && value == ComparisonOperator.gt) ||
                    (comparisonOperator == ComparisonOperator.lt && value == ComparisonOperator.lt) ||
                    (comparisonOperator == ComparisonOperator.ge && value != ComparisonOperator.lt) ||
                    (comparisonOperator == ComparisonOperator.le && value != ComparisonOperator.gt))
                {
                    return false;
                }
            }
            // Also reached when comparisonOperator is none of the six listed operators, so such a
            // rule is met.
            return true;
        }

        internal static Version GetVersion(this ProductRestriction value)
        {
            if (value.MajorVersionSpecified)
            {
                return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
            }
            return null;
        }

        internal static Version GetVersion(this MaintenanceExtensionRestriction value)
        {
            if (value.MajorVersionSpecified)
            {
                return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
            }
            return null;
        }

        internal static Version GetVersion(this ProductConfiguration value)
        {
            if (value.MajorVersionSpecified)
            {
                return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
            }
            return null;
        }

        /// <summary>
        /// Unlike the other GetVersion overloads, this one and the Predecessor overload do not
        /// check MajorVersionSpecified. They always build a Version, with a missing major part read
        /// as 0.
        /// </summary>
        internal static Version GetVersion(this Extension value)
        {
            return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
        }

        internal static Version GetVersion(this Predecessor value)
        {
            return CreateVersion(value.MajorVersion, value.MinorVersion, value.MaintenanceVersion, value.BuildVersion);
        }

        /// <summary>
        /// Returns the first item whose version equals the given one, or null. The version is
        /// rebuilt from strings for each item.
        /// </summary>
        internal static Extension FindItem(this List<Extension> value, Version version)
        {
            foreach (var item in value)
            {
                if (item.GetVersion() == version)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every extension that some other item in the list names as a predecessor, found
        /// by version. Predecessor versions with no item in the list are skipped. For example, if B
        /// and C both list A, the result is [A], because the Contains check skips items already
        /// collected.
        /// </summary>
        internal static List<Extension> FindItemsWithSuccessors(this List<Extension> value)
        {
            var itemsWithSuccessors = new List<Extension>();
            foreach (var item in value)
            {
                if (item.PredecessorsSpecified)
                {
                    foreach(var predecessor in item.Predecessors.Predecessor)
                    {
                        Extension predecessorItem = value.FindItem(predecessor.GetVersion());
                        if(predecessorItem != null)
                        {
                            if (!itemsWithSuccessors.Contains(predecessorItem))
                            {
                                itemsWithSuccessors.Add(predecessorItem);
                            }
                        }
                    }
                }
            }
            return itemsWithSuccessors;
        }

        /// <summary>
        /// The chain is the start element followed, in list order, by each item that names the
        /// start's version as a predecessor. Only direct successors are added: if B follows A and C
        /// follows B, the chain from A is [A, B].
        /// </summary>
        internal static List<Extension> GetExtensionChain(this List<Extension> value, Extension startElement)
        {
            var chain = new List<Extension>();
            chain.Add(startElement);
            var version = startElement.GetVersion();
            foreach (var item in value)
            {
                if (item.PredecessorsSpecified)
                {
                    foreach (var predecessor in item.Predecessors.Predecessor)
                    {
                        if (predecessor.GetVersion() == version)
                        {
                            if (!chain.Contains(item))
                            {
                                chain.Add(item);
                            }
                        }
                    }
                }
            }
            return chain;
        }

        internal static List<List<Extension>> GetExtensionChains(this List<Extension> value)
        {
            var chains = new List<List<Extension>>();
            foreach (var item in value)
            {
                // Items without predecessors are the roots. Each root gets its own chain, and an
                // item that names several roots appears in each of their chains.
                if (item.PredecessorsSpecified == false)
                {
                    chains.Add(GetExtensionChain(value, item));
                }
            }
            return chains;
        }
    }
}
