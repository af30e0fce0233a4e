/*
 * Adapts a legacy product to the current IProduct interface. IsRunning is forwarded on every read.
 * The startup check is wrapped once on first read and then cached. When the legacy result also
 * offers additional information, the richer wrapper is chosen.
 */
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.SessionManagerInterfaces.Plugins;

namespace torneTec.SessionManager.Legacy
{
    internal class ProductWrapper : torneTec.SessionManager.Interfaces.Plugins.IProduct
    {
        private readonly torneTec.SessionManagerInterfaces.Plugins.IProduct wrappedItem;

        /// <summary>
        /// Cached wrapper of the first CanStart result; it stays null until CanStart is first read.
        /// </summary>
        private IProductStartupInfo wrappedProductStartupInfo;

        internal ProductWrapper(torneTec.SessionManagerInterfaces.Plugins.IProduct wrappedItem)
        {
            this.wrappedItem = wrappedItem;
        }

        protected torneTec.SessionManagerInterfaces.Plugins.IProduct WrappedItem
        {
            get
            {
                return this.wrappedItem;
            }
        }


        bool torneTec.SessionManager.Interfaces.Plugins.IProduct.IsRunning
        {
            get
            {
                return this.WrappedItem.IsRunning;
            }
        }


        IProductStartupInfo torneTec.SessionManager.Interfaces.Plugins.IProduct.CanStart
        {
            get
            {
                // The legacy CanStart is queried only once per wrapper; later reads return the
                // same wrapper, whose members still forward to the legacy result obtained then.
                if (this.wrappedProductStartupInfo == null)
                {
                    var startupInfoLegacy = this.WrappedItem.CanStart;

                    var startupInfoAdditional = startupInfoLegacy as torneTec.SessionManagerInterfaces.IProductStartupAdditonalInfo;
                    // A null legacy result fails the cast, takes the basic branch, and yields a
                    // wrapper that reports the product can start.
                    if (startupInfoLegacy != null && startupInfoAdditional != null)
                    {
                        this.wrappedProductStartupInfo = new ProductStartupAdditionalInfoWrapper(startupInfoLegacy, startupInfoAdditional);
                    }
                    else
                    {
                        this.wrappedProductStartupInfo = new ProductStartupInfoWrapper(startupInfoLegacy);
                    }
                }
                return this.wrappedProductStartupInfo;
            }
        }
    }
}
