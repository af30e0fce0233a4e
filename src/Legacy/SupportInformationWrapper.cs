/*
 * Presents a legacy support information entry through the current ISupportInformation and
 * ISupportInformationRanking interfaces. The descriptive members are forwarded on each read. The
 * category is converted by a numeric enum cast. The basic-information flag falls back to false
 * when the legacy object has no ranking interface.
 */
using torneTec.SessionManager.Interfaces.Support;
using System.Collections.Generic;

namespace torneTec.SessionManager.Legacy
{
    internal class SupportInformationWrapper : Interfaces.Support.ISupportInformation, ISupportInformationRanking
    {
        private torneTec.SessionManagerInterfaces.Support.ISupportInformation wrappedItem;
        internal SupportInformationWrapper(torneTec.SessionManagerInterfaces.Support.ISupportInformation wrappedItem)
        {
            this.wrappedItem = wrappedItem;
        }

        private torneTec.SessionManagerInterfaces.Support.ISupportInformation WrappedItem
        {
            get
            {
                return this.wrappedItem;
            }
        }

        SupportCategory ISupportInformation.Category
        {
            get
            {
                // The cast keeps the underlying number, so both category enums must give matching
                // members the same values; a number without a matching member passes through
                // unnamed.
                return (SupportCategory)this.WrappedItem.Category;
            }
        }

        IEnumerable<string> ISupportInformation.Files
        {
            get
            {
                // The legacy sequence is handed out directly, not copied.
                return this.WrappedItem.Files;
            }
        }

        string ISupportInformation.DisplayName
        {
            get
            {
                return this.WrappedItem.DisplayName;
            }
        }

        string ISupportInformation.Documentation
        {
            get
            {
                return this.WrappedItem.Documentation;
            }
        }

        string ISupportInformation.DisplayRepresentation 
        { 
            get
            {
                return this.WrappedItem.DisplayRepresentation;
            }
        }

        string ISupportInformation.XMLRepresentation
        {
            get
            {
                return this.WrappedItem.XMLRepresentation; 
            }
        }

        bool ISupportInformationRanking.IsBasicInformation
        {
            get
            {
                var advancedInterface = this.WrappedItem  as torneTec.SessionManagerInterfaces.Support.ISupportInformationRanking;
                // Entries without legacy ranking support are reported as not basic.
                return advancedInterface == null ? false : advancedInterface.IsBasicInformation;
            }
        }
    }
}
