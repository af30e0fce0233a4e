using System.Xml.Serialization;

namespace torneTec.SessionManager.Misc
{
    // The classes of MatlabCompatibilityOverrides.xsd (Properties/Resources), in the form xsd.exe
    // generates them.

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class MatlabCompatibilityOverrides
    {
        [XmlElement("Content")]
        public MatlabCompatibilityOverridesContent Content { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MatlabCompatibilityOverridesContent
    {
        [XmlElement("SupportedMatlabVersions")]
        public SupportedMatlabVersionsType SupportedMatlabVersions { get; set; }

        [XmlArrayItem("Matlab", IsNullable = false)]
        public MatlabType[] AddedMatlabSupport { get; set; }

        [XmlArrayItem("Matlab", IsNullable = false)]
        public MatlabType[] RemovedMatlabSupport { get; set; }

        [XmlAttribute]
        public string TargetInstallation { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SupportedMatlabVersionsType
    {
        [XmlAttribute]
        public string LeastSupportedMatlabVersion32 { get; set; }

        [XmlAttribute]
        public string LeastSupportedMatlabVersion64 { get; set; }

        [XmlAttribute]
        public SupportedMatlabPlatformType SupportedMatlabPlatform { get; set; }

        [XmlIgnore]
        public bool SupportedMatlabPlatformSpecified { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MatlabType
    {
        [XmlAttribute]
        public string MatlabVersion { get; set; }

        [XmlAttribute]
        public bool Native64Bit { get; set; }
    }

    /// <summary>
    /// Named as the values of MlPlatformSupport, which they are parsed to by name.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum SupportedMatlabPlatformType
    {
        NONE,
        ML32ONLYMERGED,
        MLX64ANDX86MERGED,
        ML32ONLYSEPARATETARGETFILES,
        X64ONLY
    }
}
