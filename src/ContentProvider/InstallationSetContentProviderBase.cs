using torneTec.SessionManager.Interfaces.Enums;
using System;
using System.Xml.Linq;

namespace torneTec.SessionManager.ContentProvider
{
    internal class InstallationSetContentProviderBase
    {
        /// <summary>
        /// Searches extension/app xmlFile files and assembles the contained information
        /// in the filled instance of the class InstallationSet
        /// </summary>
        /// <param name="installationSetToBeFilled">The installation set instance which will be filled with information</param>
        protected void AssembleAppExtensionInformation(InstallationSet installationSetToBeFilled)
        {
            AppExtensionContentProvider.AddExtensionSetFromFile(installationSetToBeFilled);
        }

        /// <summary>
        /// Searches matlabintegration xmlFile files and assembles the contained information
        /// in the filled instance of the class InstallationSet
        /// </summary>
        /// <param name="installationSetToBeFilled">The installation set instance which will be filled with information</param>
        protected void AssembleMatlabIntegrationInformation(InstallationSet installationSetToBeFilled)
        {
            MatlabIntegrationContentProvider.AddMatlabIntegrationFromFile(installationSetToBeFilled);
        }

        /// <summary>
        /// Reads the MATLAB support attributes of the installation set element into the given set.
        /// Any exception is logged and swallowed, so values assigned before the failing step stay
        /// set and later ones keep their previous values.
        /// </summary>
        protected void GetMatlabInfoFromInstallationSetInstance(XElement installationSetElement,
            InstallationSet installationSetToBeFilled)
        {
            try
            {
                installationSetToBeFilled.LeastSupportedMatlabVersion =
                    installationSetElement.OptionalAttribute("LeastSupportedMatlabVersion");
                installationSetToBeFilled.LeastSupportedMatlabVersion32 =
                    installationSetElement.OptionalAttribute("LeastSupportedMatlabVersion32");
                installationSetToBeFilled.LeastSupportedMatlabVersion64 =
                    installationSetElement.OptionalAttribute("LeastSupportedMatlabVersion64");

                var mlPlatformSupport = installationSetElement.OptionalAttribute("SupportedMatlabPlatform");
                // A missing or empty attribute means both platforms are supported.
                if (string.IsNullOrEmpty(mlPlatformSupport))
                {
                    // will be set to default value
                    installationSetToBeFilled.MlPlatformSupport = MlPlatformSupport.BothPlatforms;
                }
                else
                {
                    // Enum.Parse is case-sensitive here and throws on an unknown name, which skips
                    // the Matlab elements and the target framework that follow.
                    installationSetToBeFilled.MlPlatformSupport =
                        (MlPlatformSupport) Enum.Parse(typeof(MlPlatformSupport), mlPlatformSupport);
                }

                foreach (var element in installationSetElement.Elements("Matlab"))
                {
                    // Only the exact lowercase string "true" counts as 64 bit. A missing
                    // Native64Bit or MatlabVersion attribute throws and stops reading the
                    // remaining elements.
                    bool is64BitPlatform = element.Attribute("Native64Bit").Value == "true";
                    installationSetToBeFilled.AddSupportedMatlabVersion(element.Attribute("MatlabVersion").Value,
                        is64BitPlatform);
                }

                // Falls back to "net481" when the attribute is absent.
                installationSetToBeFilled.MatlabDotNetTargetFramework =
                    installationSetElement.OptionalStringAttribute("MatlabDotNetTargetFramework", "net481");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex,
                    nameof(GetMatlabInfoFromInstallationSetInstance));
            }
        }
    }
}
