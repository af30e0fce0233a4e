/*
 * Holds the version parts of one extension installed on a Product and exposes them through two
 * parallel interface families. Product.AddExtension creates it and sets the Product
 * back-reference. Date, IssueId, Kind and User come from the Extension base class and are only
 * forwarded here. Both IExtension views build the same version string from the first four parts,
 * while the IProductExtension views return each part separately.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Services;

namespace torneTec.SessionManager
{
    #region ProductExtension

    /// <summary>
    /// Every member of all four interfaces is implemented explicitly and forwards to the internal
    /// properties, so the two interface families report the same values.
    /// </summary>
    internal class ProductExtension : Extension, IProductExtension, IExtension, SessionManagerInterfaces.IProductExtension, SessionManagerInterfaces.IExtension
    #region Properties

    {
        /// <summary>
        /// Set by Product.AddExtension; it stays null for an extension created any other way.
        /// </summary>
        internal Product Product
        {
            get { return this.product; }
            set { this.product = value; }
        }

        internal int MajorVersion
        {
            get { return this.majorVersion; }
            set { this.majorVersion = value; }
        }

        internal int MinorVersion
        {
            get { return this.minorVersion; }
            set { this.minorVersion = value; }
        }

        internal int MaintenanceVersion
        {
            get { return this.maintenanceVersion; }
            set { this.maintenanceVersion = value; }
        }

        internal int BuildVersion
        {
            get { return this.buildVersion; }
            set { this.buildVersion = value; }
        }

        /// <summary>
        /// SubBuildVersion, PatchLevel, HotfixLevel and ServicePackLevel are reported only through
        /// the IProductExtension views and take no part in the Version string.
        /// </summary>
        internal int SubBuildVersion
        {
            get { return this.subBuildVersion; }
            set { this.subBuildVersion = value; }
        }

        internal int PatchLevel
        {
            get { return this.patchLevel; }
            set { this.patchLevel = value; }
        }

        internal int HotfixLevel
        {
            get { return this.hotfixLevel; }
            set { this.hotfixLevel = value; }
        }

        internal int ServicePackLevel
        {
            get { return this.servicePackLevel; }
            set { this.servicePackLevel = value; }
        }

        #endregion

        #region IExtension Members

        string Interfaces.IExtension.Date
        {
            get { return this.Date; }
        }

        /// <summary>
        /// Only the major, minor, maintenance and build parts feed the string. Two extensions that
        /// differ only in sub-build, patch, hotfix or service pack therefore report the same
        /// Version.
        /// </summary>
        string Interfaces.IExtension.Version
        {
            get
            {
                return VersionHelper.CreateVersionString(this.MajorVersion, this.MinorVersion, this.MaintenanceVersion, this.BuildVersion);
            }
        }

        string Interfaces.IExtension.IssueId
        {
            get { return this.IssueId; }
        }

        ExtensionKind Interfaces.IExtension.Kind
        {
            get { return this.Kind; }
        }

        string Interfaces.IExtension.User
        {
            get { return this.User; }
        }
        #endregion

        #region SessionManagerInterfaces.IExtension Members

        string SessionManagerInterfaces.IExtension.Date
        {
            get { return this.Date; }
        }

        string SessionManagerInterfaces.IExtension.Version
        {
            get
            {
                return VersionHelper.CreateVersionString(this.MajorVersion, this.MinorVersion, this.MaintenanceVersion, this.BuildVersion);
            }
        }

        string SessionManagerInterfaces.IExtension.IssueId
        {
            get { return this.IssueId; }
        }

        /// <summary>
        /// The cast converts by underlying numeric value, so it relies on both ExtensionKind enums
        /// giving each kind the same value.
        /// </summary>
        SessionManagerInterfaces.Enums.ExtensionKind SessionManagerInterfaces.IExtension.Kind
        {
            get { return (SessionManagerInterfaces.Enums.ExtensionKind)this.Kind; }
        }

        /// <summary>
        /// Always returns null rather than an empty sequence, so callers must check for null before
        /// enumerating Licenses.
        /// </summary>
        IEnumerable<SessionManagerInterfaces.ILicense> SessionManagerInterfaces.IExtension.Licenses
        {
            get { return null; }
        }

        string SessionManagerInterfaces.IExtension.User
        {
            get { return this.User; }
        }

        #endregion

        #region IProductExtension Members

        /// <summary>
        /// Product converts implicitly to IProduct because it implements that interface; null
        /// passes through when no product was set.
        /// </summary>
        IProduct IProductExtension.Product
        {
            get { return this.Product; }
        }

        int IProductExtension.MajorVersion
        {
            get { return this.MajorVersion; }
        }

        int IProductExtension.MinorVersion
        {
            get { return this.MinorVersion; }
        }

        int IProductExtension.MaintenanceVersion
        {
            get { return this.MaintenanceVersion; }
        }

        int IProductExtension.BuildVersion
        {
            get { return this.BuildVersion; }
        }

        int IProductExtension.SubBuildVersion
        {
            get { return this.SubBuildVersion; }
        }

        int IProductExtension.PatchLevel
        {
            get { return this.PatchLevel; }
        }

        int IProductExtension.HotfixLevel
        {
            get
            {
                return this.HotfixLevel;
            }
        }

        int IProductExtension.ServicePackLevel
        {
            get
            {
                return this.ServicePackLevel;
            }
        }

        #endregion

        #region SessionManagerInterfaces.IProductExtension Members

        /// <summary>
        /// The same implicit conversion applies to SessionManagerInterfaces.IProduct, and null
        /// passes through in the same way.
        /// </summary>
        SessionManagerInterfaces.IProduct SessionManagerInterfaces.IProductExtension.Product
        {
            get { return this.Product; }
        }

        int SessionManagerInterfaces.IProductExtension.MajorVersion
        {
            get { return this.MajorVersion; }
        }

        int SessionManagerInterfaces.IProductExtension.MinorVersion
        {
            get { return this.MinorVersion; }
        }

        int SessionManagerInterfaces.IProductExtension.MaintenanceVersion
        {
            get { return this.MaintenanceVersion; }
        }

        int SessionManagerInterfaces.IProductExtension.BuildVersion
        {
            get { return this.BuildVersion; }
        }

        int SessionManagerInterfaces.IProductExtension.SubBuildVersion
        {
            get { return this.SubBuildVersion; }
        }

        int SessionManagerInterfaces.IProductExtension.PatchLevel
        {
            get { return this.PatchLevel; }
        }

        int SessionManagerInterfaces.IProductExtension.HotfixLevel
        {
            get
            {
                return this.HotfixLevel;
            }
        }

        int SessionManagerInterfaces.IProductExtension.ServicePackLevel
        {
            get
            {
                return this.ServicePackLevel;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Back-reference to the owning product, whose extension list holds the forward reference.
        /// </summary>
        private Product product;

        /// <summary>
        /// All version fields start at 0 until they are assigned.
        /// </summary>
        private int majorVersion;

        private int minorVersion;

        private int maintenanceVersion;

        private int buildVersion;

        private int subBuildVersion;

        private int patchLevel;

        private int hotfixLevel;

        private int servicePackLevel;

        #endregion
    }

    #endregion
}
