/*
 * Declares the single call that fills an InstallationSet from classic registry keys.
 */
namespace torneTec.SessionManager.InternalInterfaces
{
    using Microsoft.Win32;

    internal interface IInstallationSetContentProviderTornetecClassic
    {
        void FillInstallationSet(InstallationSet installationSet, RegistryKey setKey, RegistryKey releaseKey, bool isActive);
    }
}
