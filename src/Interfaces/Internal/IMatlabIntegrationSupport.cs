/*
 * Maps a MATLAB root folder to the path of a product configuration.
 */
namespace torneTec.SessionManager.Interfaces.Internal
{
    public interface IMatlabIntegrationSupport
    {
        string GetProductConfigPath(string matlabRootPath);
    }
}
