/*
 * Answers three yes/no capability questions for each installation set kind, using lists filled
 * from an embedded XML resource. The static constructor creates the lists and fills them once, so
 * every query afterwards is only a membership test. If parsing fails, the error is logged and the
 * lists keep whatever was added before the failure, so the kinds that were not added report false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using torneTec.SessionManager.Interfaces.Enums;

namespace torneTec.SessionManager
{
	internal static class InstallationSetKindInfo
	{
		private static readonly List<InstallationSetKind> NonExclusiveMatlabIntegrations;
		private static readonly List<InstallationSetKind> MatlabIntegrationsEditableForInactive;
		private static readonly List<InstallationSetKind> MatlabConfigPathsForInactiveInstallations;

		static InstallationSetKindInfo()
		{
			NonExclusiveMatlabIntegrations = new List<InstallationSetKind>();
			MatlabIntegrationsEditableForInactive = new List<InstallationSetKind>();
			MatlabConfigPathsForInactiveInstallations = new List<InstallationSetKind>();
			AssembleInformation();
		}

		private static void AssembleInformation()
		{
			try
			{
				SessionManagerLogging.WriteInfoLogEntry("Begin evaluating InstallationSetKindInfo.xml");
				// Expects a root element with up to three named child sections, each holding
				// InstallationSetKind elements whose text is an enum member name.
				var content = XElement.Parse(Properties.Resources.InstallationSetKindInfo);
				CopyContent(content.Element("SupportsNonExclusiveMatlabIntegrations"), NonExclusiveMatlabIntegrations);
				CopyContent(content.Element("SupportsEditingMatlabIntegrationsForInactiveInstallations"), MatlabIntegrationsEditableForInactive);
				CopyContent(content.Element("SupportsMatlabConfigPathsForInactiveInstallations"), MatlabConfigPathsForInactiveInstallations);
			}
			catch (Exception ex)
			{
				SessionManagerLogging.WriteExceptionLogEntry(true, "An exception occurred.", ex);
			}
			finally
			{
				SessionManagerLogging.WriteInfoLogEntry("End evaluating InstallationSetKindInfo.xml");
			}
		}

		private static void CopyContent(XElement source, List<InstallationSetKind> target)
		{
			// Element returns null for a missing section, which is skipped here, so that
			// capability stays empty and reports false for every kind.
			if (source != null && target != null)
			{
				foreach (XElement entry in source.Elements("InstallationSetKind"))
				{
					// Enum.Parse is case-sensitive here and throws on an unknown name, which stops
					// the remaining entries and sections; it also accepts numeric text, and a
					// duplicate entry is added twice without changing any answer.
					target.Add((InstallationSetKind)Enum.Parse(typeof(InstallationSetKind), entry.Value));
				}
			}
		}

		internal static bool SupportsNonExclusiveMatlabIntegrations(InstallationSetKind installationSetKind)
		{
			return NonExclusiveMatlabIntegrations.Contains(installationSetKind);
		}

		internal static bool SupportsEditingMatlabIntegrationsForInactiveInstallations(InstallationSetKind installationSetKind)
		{
			return MatlabIntegrationsEditableForInactive.Contains(installationSetKind);
		}

		internal static bool SupportsMatlabConfigPathsForInactiveInstallations(InstallationSetKind installationSetKind)
		{
			return MatlabConfigPathsForInactiveInstallations.Contains(installationSetKind);
		}
	}
}
