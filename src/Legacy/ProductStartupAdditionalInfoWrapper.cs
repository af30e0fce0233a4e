/*
 * Wraps a legacy startup result that also offers additional key-based information. The basic part
 * goes to ProductStartupInfoWrapper, while key listing and lookups forward to the second
 * reference. ProductWrapper passes the same legacy object as both arguments.
 */
using torneTec.SessionManagerInterfaces;
using System.Collections.Generic;

namespace torneTec.SessionManager.Legacy
{
    /// <summary>
    /// Implements both the current and the legacy additional-info interfaces, so it fits wherever
    /// either is expected.
    /// </summary>
    internal class ProductStartupAdditionalInfoWrapper : ProductStartupInfoWrapper, torneTec.SessionManager.Interfaces.IProductStartupAdditonalInfo, IProductStartupAdditonalInfo
    {
        private IProductStartupAdditonalInfo wrappedItem;

        internal ProductStartupAdditionalInfoWrapper(IProductStartupInfo wrappedStartupInfo, IProductStartupAdditonalInfo wrappedStartupAdditionalInfo)
            : base(wrappedStartupInfo)
        {
            this.wrappedItem = wrappedStartupAdditionalInfo;
        }

        public IProductStartupAdditonalInfo WrappedItem
        {
            get
            {
                return this.wrappedItem;
            }
        }

        public IEnumerable<object> AvailableKeys
        {
            get
            {
                // There is no null check, so the second constructor argument must be non-null;
                // ProductWrapper only passes a successful cast result.
                return this.WrappedItem.AvailableKeys;
            }
        }

        public object GetInfoItem(object key)
        {
            return this.WrappedItem.GetInfoItem(key);
        }
    }
}
