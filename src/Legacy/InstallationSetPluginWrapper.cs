/*
 * Exposes a legacy installation set plugin through the current IInstallationSet interface.
 * Initialization passes the session manager on after casting it to the legacy type. Product
 * lookups are wrapped by PluginWrapperFactory, so callers only see products of the current
 * interface.
 */
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Plugins;

namespace torneTec.SessionManager.Legacy
{
    internal class InstallationSetPluginWrapper : torneTec.SessionManager.Interfaces.Plugins.IInstallationSet
    {
        private torneTec.SessionManagerInterfaces.Plugins.IInstallationSet wrappedItem;

        internal InstallationSetPluginWrapper(torneTec.SessionManagerInterfaces.Plugins.IInstallationSet wrappedItem)
        {
            this.wrappedItem = wrappedItem;
        }

        /// <summary>
        /// Lets derived wrappers probe the legacy object for further interfaces, such as activation
        /// or factory reset.
        /// </summary>
        protected torneTec.SessionManagerInterfaces.Plugins.IInstallationSet WrappedItem
        {
            get
            {
                return this.wrappedItem;
            }
        }

        void torneTec.SessionManager.Interfaces.Plugins.IInstallationSet.InitPlugin(ISessionManager sessionManager)
        {
            // The cast throws InvalidCastException if the passed session manager does not also
            // implement the legacy interface.
            this.WrappedItem.InitPlugin((torneTec.SessionManagerInterfaces.ISessionManager)sessionManager);
        }

        torneTec.SessionManager.Interfaces.Plugins.IProduct torneTec.SessionManager.Interfaces.Plugins.IInstallationSet.GetProduct(string uniqueProductName)
        {
            var wrappedProduct = this.WrappedItem.GetProduct(uniqueProductName);
            // A missing product stays null instead of being wrapped.
            if(wrappedProduct != null)
            {
                return PluginWrapperFactory.CreateProductWrapper(wrappedProduct);
            }

            return null;
        }
    }
}
