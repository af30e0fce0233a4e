/*
 * Adapts a legacy support plugin to the current ISupportPlugin interface. Each read of the
 * information list builds a new list. Every legacy entry in it is wrapped in the on-demand wrapper
 * if it supports collection, and in the plain wrapper otherwise. Excluded categories are copied
 * into a new list by numeric cast. Initialization and relevance checks forward after casting their
 * arguments to the legacy types.
 */
using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;

namespace torneTec.SessionManager.Legacy
{
    internal class SupportPluginWrapper : Interfaces.Support.ISupportPlugin
    {
        private torneTec.SessionManagerInterfaces.Support.ISupportPlugin wrappedItem;
        internal SupportPluginWrapper(torneTec.SessionManagerInterfaces.Support.ISupportPlugin wrappedItem)
        {
            this.wrappedItem = wrappedItem;
        }

        private torneTec.SessionManagerInterfaces.Support.ISupportPlugin WrappedItem
        { 
            get
            {
                return this.wrappedItem;
            }
        }

        IEnumerable<ISupportInformation> ISupportPlugin.SupportInformationList
        {
            get 
            {
                // A fresh list is built on every read, so wrappers are not reused between reads.
                var result = new List<ISupportInformation>();
                // Errors from the legacy plugin are logged and swallowed. Entries wrapped before
                // the failure stay in the result, so the returned list may be partial or empty but
                // is not null.
                try
                {

                    // The legacy property is read twice, once for the null check and once for the
                    // enumeration.
                    if (this.WrappedItem.SupportInformationList != null)
                    {
                        foreach (var item in this.WrappedItem.SupportInformationList)
                        {
                            var withOnDemandData = item as torneTec.SessionManagerInterfaces.Support.ICollectSupportInformation;
                            if (withOnDemandData != null)
                            {
                                result.Add(new SupportInformationWrapperOnDemand(item, withOnDemandData));
                            }
                            else
                            {
                                result.Add(new SupportInformationWrapper(item));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "SupportInformationList");
                }

                return result;
            } 
        }


        IEnumerable<SupportCategory> ISupportPlugin.ExcludedCategories 
        {
            get
            {
                var result = new List<SupportCategory>();

                // A null legacy sequence yields an empty list; unlike the information list,
                // exceptions here are not caught.
                if (this.WrappedItem.ExcludedCategories != null)
                {
                    foreach (var item in this.WrappedItem.ExcludedCategories)
                    {
                        // Numeric enum cast, so the values of both category enums must line up.
                        result.Add((SupportCategory)item);
                    }
                }

                return result;
            }
        }

        bool ISupportPlugin.CollectableWhenInactive
        {
            get
            {
                return this.WrappedItem.CollectableWhenInactive; 
            }
        }

        bool ISupportPlugin.GetSupportRelevance(torneTec.SessionManager.Interfaces.IProduct product)
        {
            // The cast throws InvalidCastException if the product does not also implement the
            // legacy product interface; the same holds for the installation set in Initialize.
            return this.WrappedItem.GetSupportRelevance((torneTec.SessionManagerInterfaces.IProduct)product);
        }

        void ISupportPlugin.Initialize(torneTec.SessionManager.Interfaces.IInstallationSet currentInstallationSet, System.IServiceProvider supportServices)
        {
            this.WrappedItem.Initialize((torneTec.SessionManagerInterfaces.IInstallationSet)currentInstallationSet, supportServices);
        }
    }
}
