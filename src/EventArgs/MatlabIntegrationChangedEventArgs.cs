using System;
using System.ComponentModel;

namespace torneTec.SessionManager.EventArgs
{
    /// <summary>
    /// Class containing event infos for the IMatlabIntegrationChanged interface.
    /// </summary>
    public class MatlabIntegrationChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Fields are readonly, so one instance cannot change between listeners. Which change it
        /// reports comes only from the property name passed to the base class: each flag compares
        /// it with a fixed text, so a name outside those six texts leaves all six flags false.
        /// </summary>
        private readonly string installationRootPath;
        private readonly string matlabRootPath;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="installationRootPath"></param>
        /// <param name="matlabRootPath"></param>
        internal MatlabIntegrationChangedEventArgs(string propertyName, string installationRootPath, string matlabRootPath) : base(propertyName)
        {
            // The path values are stored exactly as passed; a null or empty path is not checked
            // and reaches listeners unchanged.
            this.installationRootPath = installationRootPath;
            this.matlabRootPath = matlabRootPath;
        }

        /// <summary>
        /// Installation root path.
        /// </summary>
        public string InstallationRootPath => this.installationRootPath;

        /// <summary>
        /// MATLAB&#174; root path.
        /// </summary>
        public string MatlabRootPath => this.matlabRootPath;

        /// <summary>
        /// If <see langword="true"/> it indicates that the matlab integration is added.
        /// </summary>
        public bool IntegrationAdded => this.PropertyName == "IntegrationAdded";

        /// <summary>
        /// If <see langword="true"/> it indicates that the matlab integration is removed.
        /// </summary>
        public bool IntegrationRemoved => this.PropertyName == "IntegrationRemoved";
        /// <summary>
        /// If <see langword="true"/> it indicates that the preferred is added.
        /// </summary>
        public bool PreferredAdded => this.PropertyName == "PreferredAdded";
        /// <summary>
        /// If <see langword="true"/> it indicates that the preferred is removed.
        /// </summary>
        public bool PreferredRemoved => this.PropertyName == "PreferredRemoved";
        /// <summary>
        /// If <see langword="true"/> it indicates that the installation has been removed.
        /// </summary>
        public bool InstallationRemoved => this.PropertyName == "InstallationRemoved";
        /// <summary>
        /// If <see langword="true"/> it indicates that the installation has been added.
        /// </summary>
        public bool InstallationAdded => this.PropertyName == "InstallationAdded";
    }
}
