using System.Collections.Generic;
using System.Xml.Serialization;

namespace torneTec.SessionManager.InstallationExtensions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class Maintenance {

        [System.Xml.Serialization.XmlElementAttribute("Extensions")]
        public MaintenanceExtensions Item { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime Date { get; set; }

        [XmlIgnore]
        public bool DateSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime LowerBoundary { get; set; }

        [XmlIgnore]
        public bool LowerBoundarySpecified { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class MaintenanceExtensions {

        public MaintenanceExtensions()
        {
            Extension = new List<Extension>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Extension")]
        public List<Extension> Extension { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Extension {

        public TargetInstallation TargetInstallation { get; set; }

        public ExtensionPredecessors Predecessors { get; set; }

        public ExtensionRestriction Restriction { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.ExtensionKind Kind { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string FileName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SMSRequired { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime PublishDate { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string InformationPageURL { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string DownloadURL { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string FilePath { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string Readme { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string LegalInformation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }

        [XmlIgnore]
        public bool PredecessorsSpecified
        {
            get { return Predecessors != null; }
        }

        [XmlIgnore]
        public bool RestrictionSpecified
        {
            get { return Restriction != null; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TargetInstallation {

        public TargetInstallation()
        {
        }

        public TargetInstallation(TargetInstallation wrappedItem)
        {
            Item = wrappedItem.Item;
            ID = wrappedItem.ID;
        }

        [System.Xml.Serialization.XmlElementAttribute("Products")]
        public TargetInstallationProducts Item { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string ID { get; set; }

        [XmlIgnore]
        public bool ItemSpecified
        {
            get { return Item != null; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class TargetInstallationProducts {

        public TargetInstallationProducts()
        {
            Product = new List<Product>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Product")]
        public List<Product> Product { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Product {

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string UniqueName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InstallationRestriction {

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.Restriction Restriction { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string DisplayName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductRestriction {

        public ProductRestriction()
        {
        }

        public ProductRestriction(ProductRestriction wrappedItem)
        {
            UniqueName = wrappedItem.UniqueName;
            Restriction = wrappedItem.Restriction;
            ComparisonOperator = wrappedItem.ComparisonOperator;
            ComparisonOperatorSpecified = wrappedItem.ComparisonOperatorSpecified;
            MajorVersion = wrappedItem.MajorVersion;
            MinorVersion = wrappedItem.MinorVersion;
            MaintenanceVersion = wrappedItem.MaintenanceVersion;
            BuildVersion = wrappedItem.BuildVersion;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string UniqueName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.Restriction Restriction { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.ComparisonOperator ComparisonOperator { get; set; }

        [XmlIgnore]
        public bool ComparisonOperatorSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }

        [XmlIgnore]
        public bool MajorVersionSpecified
        {
            get { return MajorVersion != null; }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MaintenanceExtensionRestriction {

        public MaintenanceExtensionRestriction()
        {
        }

        public MaintenanceExtensionRestriction(MaintenanceExtensionRestriction wrappedItem)
        {
            Restriction = wrappedItem.Restriction;
            ComparisonOperator = wrappedItem.ComparisonOperator;
            ComparisonOperatorSpecified = wrappedItem.ComparisonOperatorSpecified;
            MajorVersion = wrappedItem.MajorVersion;
            MinorVersion = wrappedItem.MinorVersion;
            MaintenanceVersion = wrappedItem.MaintenanceVersion;
            BuildVersion = wrappedItem.BuildVersion;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.Restriction Restriction { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Configuration.ComparisonOperator ComparisonOperator { get; set; }

        [XmlIgnore]
        public bool ComparisonOperatorSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }

        [XmlIgnore]
        public bool MajorVersionSpecified
        {
            get { return MajorVersion != null; }
        }
    }
}
