namespace torneTec.SessionManager
{
    using torneTec.SessionManagerInterfaces;

    /// <summary>Implements a lockable device, a so-called dongle.</summary>
    internal class Dongle : IDongle
    {
        #region Member declarations
        /// <summary>The owner of this instance.</summary>
        private InstallationSetServer owner;

        /// <summary>The high part of the device's serial number.</summary>
        private int serialHigh;

        /// <summary>The less significant part of the device's serial number.</summary>
        private int serialLow;

        /// <summary>The license identification number of this dongle.</summary>
        private int licenseIdentificationNumber;

        /// <summary>Indicates if the dongle is a CodeMeter dongle.</summary>
        private bool isCodeMeterDongle;
        #endregion

        /// <summary>
        /// Initializes a new instance of the Dongle class.
        /// </summary>
        /// <param name="owner">The owner of this instance.</param>
        internal Dongle(InstallationSetServer owner)
        {
            // The owner is stored but no member of this class reads it; it is kept for the
            // lifetime of the dongle only.
            Owner = owner;
            // All three identifying numbers start at -1, so a dongle whose values were never read
            // compares equal to any other unread dongle.
            LicenseIdentificationNumber = -1;
            SerialHigh = -1;
            SerialLow = -1;
        }

        #region Properties
        /// <summary>Gets the owner of this instance.</summary>
        private InstallationSetServer Owner
        {
            get { return owner; }

            set { owner = value; }
        }

        /// <summary>Gets and sets the higher part of the serial number of the dongle.
        /// </summary>
        internal int SerialHigh
        {
            get { return serialHigh; }
            set { serialHigh = value; }
        }

        /// <summary>Gets and sets the lower part of the serial number of the dongle.
        /// </summary>
        internal int SerialLow
        {
            get { return serialLow; }
            set { serialLow = value; }
        }

        /// <summary>Gets and sets the license identification number of this dongle.
        /// </summary>
        internal int LicenseIdentificationNumber
        {
            get { return licenseIdentificationNumber; }
            set { licenseIdentificationNumber = value; }
        }

        /// <summary>Gets and sets if the dongle is a CodeMeter dongle.
        /// </summary>
        internal bool IsCodeMeterDongle
        {
            get { return isCodeMeterDongle; }
            set { isCodeMeterDongle = value; }
        }
        #endregion

        /// <summary>See .NET framework.</summary>
        /// <returns>See .NET framework.</returns>
        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal dongles always hash
            // alike. IsCodeMeterDongle and the owner take no part in either.
            return SerialHigh.GetHashCode() ^ SerialLow.GetHashCode() ^ LicenseIdentificationNumber.GetHashCode();
        }

        /// <summary>See .NET framework.</summary>
        /// <param name="obj">The object to compare this instance with.</param>
        /// <returns>See .NET framework.</returns>
        public override bool Equals(object obj)
        {
            Dongle d = obj as Dongle;

            if (d == null)
            {
                return false;
            }

            // Reference shortcut; the operator is not overloaded here, so this is identity, not
            // value equality.
            if (this == d)
            {
                return true;
            }

            // Identity is the serial pair plus license number; two instances that differ only in
            // CodeMeter flag or owner are treated as the same dongle.
            return (SerialHigh == d.SerialHigh) && (SerialLow == d.SerialLow) && (LicenseIdentificationNumber == d.LicenseIdentificationNumber);
        }
        #region IDongle Members

        /// <summary>See interface description.</summary>
        int IDongle.LicenseIdentificationNumber
        {
            // The interface exposes the values read-only; only code inside the assembly can set
            // them through the internal setters.
            get { return LicenseIdentificationNumber; }
        }

        /// <summary>See interface description.</summary>
        int IDongle.SerialHigh
        {
            get { return SerialHigh; }
        }

        /// <summary>See interface description.</summary>
        int IDongle.SerialLow
        {
            get { return SerialLow; }
        }
        #endregion
    }
}
