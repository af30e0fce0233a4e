using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace torneTec.SessionManager.Configuration
{
    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class Deviation
    {
        public Deviation()
        {
            this.Installations = new List<InstallationDeviationInfo>();
        }

        [XmlArrayItem("Installation", IsNullable = false)]
        public List<InstallationDeviationInfo> Installations { get; set; }

        [XmlAttribute()]
        public DateTime Date { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string User { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string ComputerName { get; set; }

        [XmlAttribute()]
        public string FileName { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class InstallationDeviation
    {
        public InstallationDeviation()
        {
            this.Products = new List<ProductDeviationInfo>();
            this.MatlabIntegrations = new List<MatlabDeviationInfo>();
        }

        [XmlArrayItem("Product", IsNullable = false)]
        public List<ProductDeviationInfo> Products { get; set; }

        [XmlArrayItem("Matlab", IsNullable = false)]
        public List<MatlabDeviationInfo> MatlabIntegrations { get; set; }

        [XmlAttribute()]
        public bool Installed { get; set; }

        [XmlIgnore()]
        public bool InstalledSpecified { get; set; }

        [XmlAttribute()]
        public bool IsActive { get; set; }

        [XmlIgnore()]
        public bool IsActiveSpecified { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class ProductDeviationInfo
    {
        public ProductDeviationInfo(ProductConfigurationInfo currentProduct)
        {
            this.UniqueName = currentProduct.UniqueName;
            this.DisplayName = currentProduct.DisplayName;
        }

        public ProductDeviationInfo()
        {
        }

        internal bool HasDeviations { get; set; }

        public ProductDeviation Deviation { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string UniqueName { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string DisplayName { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class ProductDeviation
    {
        public ProductDeviation()
        {
            this.MaintenanceExtensions = new List<MaintenanceExtensionDeviationInfo>();
        }

        [XmlArrayItem("MaintenanceExtension", IsNullable = false)]
        public List<MaintenanceExtensionDeviationInfo> MaintenanceExtensions { get; set; }

        [XmlAttribute()]
        public bool Installed { get; set; }

        [XmlIgnore()]
        public bool InstalledSpecified { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MaintenanceExtensionDeviationInfo
    {
        public MaintenanceExtensionDeviationInfo(MaintenanceExtensionConfigurationInfo currentMaintenanceExtension)
        {
            this.Kind = currentMaintenanceExtension.Kind;
            this.MajorVersion = currentMaintenanceExtension.MajorVersion;
            this.MinorVersion = currentMaintenanceExtension.MinorVersion;
            this.MaintenanceVersion = currentMaintenanceExtension.MaintenanceVersion;
            this.BuildVersion = currentMaintenanceExtension.BuildVersion;
            this.DisplayName = currentMaintenanceExtension.DisplayName;
        }

        public MaintenanceExtensionDeviationInfo()
        {
        }

        internal bool HasDeviations { get; set; }

        public MaintenanceExtensionDeviation Deviation { get; set; }

        [XmlAttribute()]
        public ExtensionKind Kind { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string DisplayName { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MaintenanceExtensionDeviation
    {
        [XmlAttribute()]
        public bool Installed { get; set; }

        [XmlIgnore()]
        public bool InstalledSpecified { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MatlabDeviationInfo
    {
        public MatlabDeviationInfo(MatlabConfigurationInfo currentMatlab)
        {
            this.Version = currentMatlab.Version;
            this.Release = currentMatlab.Release;
        }

        public MatlabDeviationInfo()
        {
        }

        internal bool HasDeviations { get; set; }

        public MatlabDeviation Deviation { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string Version { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string Release { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MatlabDeviation
    {
        [XmlAttribute()]
        public bool Installed { get; set; }

        [XmlIgnore()]
        public bool InstalledSpecified { get; set; }

        [XmlAttribute()]
        public bool IsIntegrated { get; set; }

        [XmlIgnore()]
        public bool IsIntegratedSpecified { get; set; }

        [XmlAttribute()]
        public bool Preferred { get; set; }

        [XmlIgnore()]
        public bool PreferredSpecified { get; set; }
    }
}
