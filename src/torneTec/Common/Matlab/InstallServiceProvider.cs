using torneTec.Common.Matlab.Implementation;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Creates the MATLAB services. Each call returns a new instance of the implementation class.
    /// </summary>
    internal class InstallServiceProvider
    {
        /// <summary>
        /// Creates the install service for the MATLAB installation at the given root.
        /// </summary>
        /// <param name="path">The MATLAB root directory.</param>
        internal IInstallService CreateInstallService(string path)
        {
            return new InstallService(path);
        }

        /// <summary>
        /// Creates the query for the locally installed MATLAB versions.
        /// </summary>
        internal IMatlabQuery CreateMatlabQuery()
        {
            return new MatlabQuery();
        }

        /// <summary>
        /// Creates the access to the stored MATLAB integrations.
        /// </summary>
        internal IMatlabIntegrationInfo CreateMatlabIntegrationInfo()
        {
            return new MatlabIntegrationInfo();
        }
    }
}
