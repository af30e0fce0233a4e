/*
 * Declares one lookup: a product's configuration path for a given MATLAB root folder.
 */
namespace torneTec.SessionManagerInterfaces.Internal
{
    public interface IMatlabIntegrationSupport
    {
        string GetProductConfigPath(string matlabRootPath);
    }
}
