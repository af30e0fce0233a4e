/*
 * Adapts a legacy startup result to the current interface and accepts a null result, in which case
 * the product may start and the rejection reason is an empty string.
 */
using torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager.Legacy
{
    /// <summary>
    /// Implements the legacy interface as well, so the wrapper can be handed back to code expecting
    /// the old type.
    /// </summary>
    internal class ProductStartupInfoWrapper : torneTec.SessionManager.Interfaces.IProductStartupInfo, IProductStartupInfo
    {
        private IProductStartupInfo wrappedItem;

        internal ProductStartupInfoWrapper(IProductStartupInfo wrappedItem)
        {
            this.wrappedItem = wrappedItem;
        }

        private IProductStartupInfo WrappedItem
        {
            get
            {
                return this.wrappedItem;
            }
        }

        public bool CanStart
        {
            get
            {
                return this.wrappedItem == null ? true : this.WrappedItem.CanStart;
            }
        }

        public string StartupRejectionReason
        {
            get
            {
                return this.wrappedItem != null ? this.WrappedItem.StartupRejectionReason : string.Empty;
            }
        }
    }
}
