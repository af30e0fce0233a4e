namespace torneTec.SessionManager
{
    using System;

    using torneTec.SessionManagerInterfaces;

    /// <summary>Implements license.</summary>
    internal class License : ILicense, ILicenseAccessor
    {
        #region Member declarations
        /// <summary>Name of the feature to execute the license process for.</summary>
        private string name;

        /// <summary>For a feature that can be purchased several times with varying
        /// feature properties (e.g. VEOS -m option), this specifies the variant.
        /// Should be left out for unique features.</summary>
        private string type;

        /// <summary>Gets the expiration date of the feature (in the format YYYY-MM-DD).</summary>
        private string expirationDate;

        /// <summary>The license feature's serial number / identification number.
        /// Must exactly match the license file's specifications.</summary>
        private string identificationNumber;

        /// <summary>Gets the version number of the feature. Exactly needs to match the
        /// specifications in the license certificate file.</summary>
        private string version;

        /// <summary>Gets informative text on the license.</summary>
        private string info;

        /// <summary>Gets whether this license is expired.</summary>
        private bool isExpired;

        /// <summary>Gets whether this license is permanent or temporary.</summary>
        private string kind;

        /// <summary>Gets whether this license is active and runtime is consuming it right now.</summary>
        private bool isActive;
        #endregion

        /// <summary>
        /// Initializes a new instance of the License class.
        /// </summary>
        internal License()
        {
        }

        #region Properties
        /// <summary>Gets and sets the name of the license.
        /// </summary>
        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Gets and sets the type of the license.
        /// </summary>
        internal string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>Gets and sets the expiration date of the license.
        /// </summary>
        internal string ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        /// <summary>Gets and sets the identification number of the license.
        /// </summary>
        internal string IdentificationNumber
        {
            get { return identificationNumber; }
            set { identificationNumber = value; }
        }

        /// <summary>Gets and sets the version of the license.
        /// </summary>
        internal string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>Gets and sets info on the license.
        /// </summary>
        internal string Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>Gets and sets whether this license is active and runtime is consuming it right now.
        /// </summary>
        internal bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>Gets and set whether this license is expired.
        /// </summary>
        internal bool IsExpired
        {
            get { return isExpired; }
            set { isExpired = value; }
        }

        /// <summary>Gets and set whether this license is permanent or temporary.
        /// </summary>
        internal string Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        #endregion

        #region ILicense Members

        /// <summary>
        /// ExpirationDate is handed on as stored text; no date parsing or checking takes place
        /// here.
        /// </summary>
        string ILicense.ExpirationDate
        {
            get { return ExpirationDate; }
        }

        string ILicense.IdentificationNumber
        {
            get { return IdentificationNumber; }
        }

        string ILicense.Info
        {
            get { return Info; }
        }

        string ILicense.Name
        {
            get { return Name; }
        }

        string ILicense.Type
        {
            get { return Type; }
        }

        string ILicense.Version
        {
            get { return Version; }
        }

        string ILicense.CleanedVersion
        {
            // Computed on every read, so it always reflects the current Version value.
            get { return CleanedVersionString(); }
        }
        #endregion

        private string CleanedVersionString()
        {
            string result = Version;
            // Strips a leading "Vs" in any case and trims what follows, for example "VS 3.4" gives
            // "3.4"; other versions are returned unchanged.
            if (Version.StartsWith("Vs", StringComparison.InvariantCultureIgnoreCase))
            {
                result = Version.Substring("Vs".Length).Trim();
            }

            return result;
        }

        #region ILicenseAccessor Members
        /// <summary>
        /// The accessor interface exposes IsActive, IsExpired and Kind in addition to the ILicense
        /// members; both views read the same fields.
        /// </summary>
        string ILicenseAccessor.ExpirationDate => ExpirationDate;

        string ILicenseAccessor.IdentificationNumber => IdentificationNumber;

        string ILicenseAccessor.Info => Info;

        bool ILicenseAccessor.IsActive => IsActive;

        bool ILicenseAccessor.IsExpired => this.IsExpired;

        string ILicenseAccessor.Kind => Kind;

        string ILicenseAccessor.Name => Name;

        string ILicenseAccessor.Type => Type;

        string ILicenseAccessor.Version => Version;

        /// <summary>
        /// Same cleaning rule as ILicense.CleanedVersion, so both interfaces always agree.
        /// </summary>
        string ILicenseAccessor.CleanedVersion => CleanedVersionString();
        #endregion
    }
}
