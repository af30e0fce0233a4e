/*
 * Picks the most specific wrapper class for each legacy plugin object by testing which legacy
 * interfaces it implements.
 */
using torneTec.SessionManagerInterfaces.Plugins;
using torneTec.SessionManagerInterfaces.Support;

namespace torneTec.SessionManager.Legacy
{
    internal static class PluginWrapperFactory
    {
        internal static InstallationSetPluginWrapper CreateInstallationSetPluginWrapper(torneTec.SessionManagerInterfaces.Plugins.IInstallationSet wrappedItem)
        {
            // Order matters: the restorable wrapper derives from the activatable one, so it is
            // tested first, and an object implementing both interfaces gets
            // RestorableInstallationSetPluginWrapper.
            if (wrappedItem is IRestoreToFactorySettings)
            {
                return new RestorableInstallationSetPluginWrapper(wrappedItem);
            }

            if (wrappedItem is IActivate)
            {
                return new ActivatableInstallationSetPluginWrapper(wrappedItem);
            }

            return new InstallationSetPluginWrapper(wrappedItem);
        }

        internal static torneTec.SessionManager.Interfaces.Plugins.IProduct CreateProductWrapper(torneTec.SessionManagerInterfaces.Plugins.IProduct wrappedItem)
        {
            // Products with the legacy Matlab-dependent interface get the wrapper that forwards
            // the configuration folder lookup; all others get the plain one.
            if (wrappedItem is IMatlabDependentProduct)
            {
                return new MatlabDependentProductWrapper(wrappedItem);
            }

            return new ProductWrapper(wrappedItem);
        }

      
        /// <summary>
        /// Support plugins have a single wrapper type; per-entry distinctions are made when its
        /// information list is read.
        /// </summary>
        public static Interfaces.Support.ISupportPlugin CreateSupportPluginWrapper(ISupportPlugin supportPluginLegacy)
        {
            return new SupportPluginWrapper(supportPluginLegacy);
        }
    }
}
