/*
 * Extends SupportInformationWrapper for entries whose data are gathered on request, forwarding the
 * collection state and the collection trigger to a second reference. SupportPluginWrapper passes
 * the same legacy object for both constructor arguments.
 */
using torneTec.SessionManager.Interfaces.Support;

namespace torneTec.SessionManager.Legacy
{
    internal class SupportInformationWrapperOnDemand : SupportInformationWrapper, ICollectSupportInformation
    {
        /// <summary>
        /// Must be non-null, since IsCollected and CollectNow use it without a check.
        /// </summary>
        private torneTec.SessionManagerInterfaces.Support.ICollectSupportInformation wrappedCollectSupportInformation;

        internal SupportInformationWrapperOnDemand(
            torneTec.SessionManagerInterfaces.Support.ISupportInformation wrappedSupportInformation,
            torneTec.SessionManagerInterfaces.Support.ICollectSupportInformation wrappedCollectSupportInformation)
            :base(wrappedSupportInformation)
        {
            this.wrappedCollectSupportInformation = wrappedCollectSupportInformation;
        }

        public bool IsCollected
        {
            get
            {
                return this.wrappedCollectSupportInformation.IsCollected;
            }
        }

        public void CollectNow()
        {
            // Collection runs synchronously in the legacy object; exceptions from it reach the
            // caller.
            this.wrappedCollectSupportInformation.CollectNow();
        }
    }
}
