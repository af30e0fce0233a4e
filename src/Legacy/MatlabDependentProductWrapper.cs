/*
 * Adds the legacy Matlab-dependent configuration folder lookup on top of the plain product
 * forwarding of ProductWrapper.
 */
using torneTec.SessionManagerInterfaces.Plugins;

namespace torneTec.SessionManager.Legacy
{
    internal class MatlabDependentProductWrapper : ProductWrapper, torneTec.SessionManager.Interfaces.Plugins.IMatlabDependentProduct
    {
        internal MatlabDependentProductWrapper(torneTec.SessionManagerInterfaces.Plugins.IProduct wrappedItem)
            : base(wrappedItem)
        {
        }

        string torneTec.SessionManager.Interfaces.Plugins.IMatlabDependentProduct.GetProductConfigurationFolder()
        {
            // The cast is checked even though the factory only creates this wrapper for such
            // products; without the interface the folder is null.
            var matlabTarget = this.WrappedItem as torneTec.SessionManagerInterfaces.Plugins.IMatlabDependentProduct;
            return matlabTarget == null ? null : matlabTarget.GetProductConfigurationFolder();
        }
    }
}
