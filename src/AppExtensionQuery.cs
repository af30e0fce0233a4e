/*
 * Answers lookups over the app extensions of every installation set held by
 * InstallationSetServer.Instance. The lookups filter by extension name, by extension version, or
 * by compatibility with a named application version. Each query is a lazy iterator: nothing is
 * read until the caller enumerates, and the installation sets are walked again on every
 * enumeration, set by set and then extension by extension. Name matching goes through IsEqual. The
 * application queries rely on IsVersionCompatibleWithApplication, which checks each declared range
 * with IsVersionInRange.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces;

namespace torneTec.SessionManager
{
  internal class AppExtensionQuery
  {
    /// <summary>
    /// Case-insensitive, culture-invariant name match. A null or empty value on either side never
    /// matches, so two empty names compare as unequal and an empty search name yields no
    /// extensions.
    /// </summary>
    private bool IsEqual(string str1, string str2)
    {
      if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
      {
        return false;
      }

      return string.Compare(str1, str2, StringComparison.InvariantCultureIgnoreCase) == 0;
    }

    internal IEnumerable<AppExtension> GetAllAppExtensions()
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          yield return appExtension;
        }
      }
    }

    internal IEnumerable<AppExtension> GetAppExtensions(string extensionName)
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          if (IsEqual(extensionName, appExtension.UniqueName))
          {
            yield return appExtension;
          }
        }
      }
    }

    /// <summary>
    /// Both limits are inclusive: with limits 1.0 and 2.0, extensions at 1.0, 1.5 and 2.0 are
    /// returned, but one at 2.1 is not.
    /// </summary>
    internal IEnumerable<AppExtension> GetAppExtensionsFromVersionToVersion(string extensionName, Version extensionVersionLowerLimit, Version extensionVersionUpperLimit)
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          if (IsEqual(extensionName, appExtension.UniqueName) && appExtension.Version >= extensionVersionLowerLimit && appExtension.Version <= extensionVersionUpperLimit)
          {
            yield return appExtension;
          }
        }
      }
    }

    internal IEnumerable<AppExtension> GetAppExtensions(string extensionName, Version extensionVersion)
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          if (IsEqual(extensionName, appExtension.UniqueName) && appExtension.Version == extensionVersion)
          {
            yield return appExtension;
          }
        }
      }
    }

    /// <summary>
    /// The flags are tested in a fixed order and the first one that holds decides, so an all-range
    /// wins over any limits and a dot range is checked only for equality with DotRange. For a
    /// bounded range with lower limit 1.0 excluded and upper limit 2.0 included, version 1.0 fails
    /// the lower test and returns false, while 2.0 passes both tests and returns true.
    /// </summary>
    internal bool IsVersionInRange(Version version, IVersionRange versionRange)
    {
      if (versionRange.IsAllRange)
      {
        return true;
      }
      else if (versionRange.IsDotRange)
      {
        return versionRange.DotRange == version;
      }
      else if (versionRange.IsLowerBoundaryUnlimited)
      {
        if (versionRange.IsUpperLimitIncluded)
        {
          return (version <= versionRange.UpperLimit);
        }
        else
        {
          return (version < versionRange.UpperLimit);
        }
      }
      else if (versionRange.IsUpperBoundaryUnlimited)
      {
        if (versionRange.IsLowerLimitIncluded)
        {
          return (version >= versionRange.LowerLimit);
        }
        else
        {
          return (version > versionRange.LowerLimit);
        }
      }
      else
      {
        bool upperLimitInRange;
        if (versionRange.IsUpperLimitIncluded)
        {
          upperLimitInRange = (version <= versionRange.UpperLimit);
        }
        else
        {
          upperLimitInRange = (version < versionRange.UpperLimit);
        }

        bool lowerLimitInRange;
        if (versionRange.IsLowerLimitIncluded)
        {
          lowerLimitInRange = (version >= versionRange.LowerLimit);
        }
        else
        {
          lowerLimitInRange = (version > versionRange.LowerLimit);
        }

        return lowerLimitInRange && upperLimitInRange;
      }
    }

    /// <summary>
    /// A version is compatible only if at least one non-exclusion range contains it and no
    /// exclusion range does, so an application with no ranges gives false. For ranges [1.0, 3.0]
    /// and an exclusion of dot range 2.0, version 2.0 is in range but excluded and gives false,
    /// while 2.5 gives true.
    /// </summary>
    internal bool IsVersionCompatibleWithApplication(Version version, IApplication app)
    {
      bool exclusion = false;
      bool inRange = false;
      foreach (IVersionRange versionRange in app.Versions)
      {
        if (versionRange.IsExclusion)
        {
          if (IsVersionInRange(version, versionRange))
          {
            exclusion = true;
            continue;
          }
        }
        else
        {
          if (IsVersionInRange(version, versionRange))
          {
            inRange = true;
          }
        }
      }

      return inRange && !exclusion;
    }

    /// <summary>
    /// An extension is yielded once per matching application entry. An extension that lists the
    /// same application name under several entries that all accept appVersion therefore appears
    /// more than once.
    /// </summary>
    internal IEnumerable<AppExtension> GetAppExtensionsCompatibleWithApplication(string appName, Version appVersion)
    {
      foreach (InstallationSet installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (AppExtension appExtension in installationSet.AppExtensions)
        {
          foreach (Application application in appExtension.Applications)
          {
            if (IsEqual(appName, application.UniqueName) && IsVersionCompatibleWithApplication(appVersion, application))
            {
              yield return appExtension;
            }
          }
        }
      }
    }

    /// <summary>
    /// Matches on application name only and ignores the application's version ranges. An extension
    /// is yielded once for each of its entries with that name.
    /// </summary>
    internal IEnumerable<AppExtension> GetAppExtensionsForApplicationNeglectAppVersion(string appName)
    {
      foreach (InstallationSet installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (AppExtension appExtension in installationSet.AppExtensions)
        {
          foreach (Application application in appExtension.Applications)
          {
            if (IsEqual(appName, application.UniqueName))
            {
              yield return appExtension;
            }
          }
        }
      }
    }

    /// <summary>
    /// Strictly greater: an extension at exactly extensionVersion is left out, unlike in
    /// GetAppExtensionsWithVersionGreaterEqualThan.
    /// </summary>
    internal IEnumerable<AppExtension> GetAppExtensionsWithVersionGreaterThan(string extensionName, Version extensionVersion)
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          if (IsEqual(extensionName, appExtension.UniqueName) && appExtension.Version > extensionVersion)
          {
            yield return appExtension;
          }
        }
      }
    }

    internal IEnumerable<AppExtension> GetAppExtensionsWithVersionGreaterEqualThan(string extensionName, Version extensionVersion)
    {
      foreach (var installationSet in InstallationSetServer.Instance.InstallationSets)
      {
        foreach (var appExtension in installationSet.AppExtensions)
        {
          if (IsEqual(extensionName, appExtension.UniqueName) && appExtension.Version >= extensionVersion)
          {
            yield return appExtension;
          }
        }
      }
    }
  }
}
