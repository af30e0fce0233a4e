using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace torneTec.SessionManager.Configuration
{
    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    public enum ExtensionKind
    {
        Patch,
        Hotfix,
        ServicePack,
        AddOn,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    public enum Restriction
    {
        Required,
        Forbidden,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    public enum ComparisonOperator
    {
        eq,
        ne,
        gt,
        lt,
        ge,
        le,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    public enum DemandType
    {
        Optional,
        Mandatory,
        Forbidden,
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MatlabConfigurationInfo
    {
        public MatlabConfigurationInfo()
        {
            this.Configuration = new MatlabConfiguration();
        }

        public MatlabConfiguration Configuration { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string Version { get; set; }

        [XmlAttribute(DataType = "normalizedString")]
        public string Release { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MatlabConfiguration
    {
        [XmlAttribute()]
        public bool IsIntegrated { get; set; }

        [XmlAttribute()]
        public bool Preferred { get; set; }

        [XmlIgnore()]
        public bool PreferredSpecified { get; set; }
    }

    [GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MaintenanceExtensionConfiguration
    {
        [XmlAttribute()]
        public DemandType Demand { get; set; }

        [XmlAttribute()]
        public bool IsInstalled { get; set; }

        [XmlIgnore()]
        public bool IsInstalledSpecified
        {
            get
            {
                return !object.Equals(this.IsInstalled, null);
            }
        }
    }
}
