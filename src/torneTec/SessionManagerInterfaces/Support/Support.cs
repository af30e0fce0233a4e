/*
 * Declares what a plugin's support type provides: a list of ISupportInformation items, which may
 * also implement ranking or on-demand collection. Initialize receives the current set and an
 * IServiceProvider for host services.
 */
using System;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// Implemented by the SupportPlugin type of an installation set's plugin assembly.
    /// </summary>
    public interface ISupportPlugin
    {
        IEnumerable<ISupportInformation> SupportInformationList { get; }
        IEnumerable<SupportCategory> ExcludedCategories { get; }
        bool CollectableWhenInactive { get; }
        bool GetSupportRelevance(IProduct product);
        void Initialize(IInstallationSet currentInstallationSet, IServiceProvider supportServices);
    }

    public interface ISupportInformation
    {
        SupportCategory Category { get; }
        IEnumerable<string> Files { get; }
        string DisplayName { get; }
        string Documentation { get; }
        string DisplayRepresentation { get; }
        string XMLRepresentation { get; }
    }

    public interface ISupportInformationRanking
    {
        bool IsBasicInformation { get; }
    }

    public interface ICollectSupportInformation
    {
        bool IsCollected { get; }
        void CollectNow();
    }

    /// <summary>
    /// SupportCategory declares no members, so values exist only by casting numbers, as both test
    /// plugins do.
    /// </summary>
    public enum SupportCategory
    {
    }
}
