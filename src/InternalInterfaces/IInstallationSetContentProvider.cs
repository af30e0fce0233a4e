namespace torneTec.SessionManager.InternalInterfaces
{
    /// <summary>
    /// Fills one installation set from the files of its installation root.
    /// </summary>
    internal interface IInstallationSetContentProvider
    {
        void FillInstallationSet(InstallationSet installationSet);

        /// <summary>
        /// Also checks the GUID in the installation's files against the given one.
        /// </summary>
        void FillInstallationSet(InstallationSet installationSet, string guid);
    }

    /// <summary>
    /// Adds every installation set found on this machine to the server.
    /// </summary>
    internal interface IInstallationSetServerContentProvider
    {
        void FillInstallationSetServer(InstallationSetServer installationSetServer);
    }
}
