using System.CodeDom.Compiler;
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace torneTec.SessionManager.Configuration
{
[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
[SerializableAttribute()]
[DesignerCategoryAttribute("code")]
public class Configuration {
    
    private System.Collections.Generic.List<InstallationConfigurationInfo> _installations;

    private static System.Xml.Serialization.XmlSerializer _serializer;

    public Configuration() {
        this._installations = new System.Collections.Generic.List<InstallationConfigurationInfo>();
    }
    
    [System.Xml.Serialization.XmlArrayItem("Installation", IsNullable=false)]
    public System.Collections.Generic.List<InstallationConfigurationInfo> Installations {
        get {
            return this._installations;
        }
        set {
            this._installations = value;
        }
    }

    private static System.Xml.Serialization.XmlSerializer SerializerXML {
        get {
            if ((_serializer == null)) {
                _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(Configuration));
            }
            return _serializer;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool InstallationsSpecified {
        get {
            return !object.Equals(this._installations, null);
        }
    }

    /// Serialize a <see cref="torneTec.SessionManager.Configuration.Configuration" /> object to the XML string.
    public virtual string Serialize() {
        System.IO.StreamReader streamReader = null;
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            System.Xml.XmlWriterSettings writerSettings = new System.Xml.XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(memoryStream, writerSettings);
            SerializerXML.Serialize(xmlWriter, this);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            streamReader = new System.IO.StreamReader(memoryStream);
            return streamReader.ReadToEnd();
        }
        finally {
            if ((streamReader != null)) {
                streamReader.Dispose();
            }
            if ((memoryStream != null)) {
                memoryStream.Dispose();
            }
        }
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.Configuration" /> object from an XML string.
    public static bool Deserialize(string input, out Configuration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = Deserialize(input);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.Configuration" /> object from an XML string.
    public static bool Deserialize(string input, out Configuration obj) {
        System.Exception e = null;
        return Deserialize(input, out obj, out e);
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.Configuration" /> object from an XML string.
    public static Configuration Deserialize(string input) {
        System.IO.StringReader stringReader = null;
        try {
            stringReader = new System.IO.StringReader(input);
            return (Configuration)SerializerXML.Deserialize(XmlReader.Create(stringReader));
        }
        finally {
            if ((stringReader != null)) {
                stringReader.Dispose();
            }
        }
    }

    public static Configuration Deserialize(System.IO.Stream s)
    {
        return (Configuration)SerializerXML.Deserialize(s);
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.Configuration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception) {
        exception = null;
        try {
            SaveToFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception e) {
            exception = e;
            return false;
        }
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.Configuration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    public virtual void SaveToFileWithoutSchemaValidation(string fileName) {
        System.IO.StreamWriter streamWriter = null;
        try {
            string xmlString = Serialize();
            System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
            streamWriter = xmlFile.CreateText();
            streamWriter.WriteLine(xmlString);
            streamWriter.Close();
        }
        finally {
            if ((streamWriter != null)) {
                streamWriter.Dispose();
            }
        }
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.Configuration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.Configuration" /> object</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Configuration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = LoadFromFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.Configuration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.Configuration" /> object</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Configuration obj) {
        System.Exception exception = null;
        return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.Configuration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <returns>deserialized <see cref="torneTec.SessionManager.Configuration.Configuration" /> object</returns>
    public static Configuration LoadFromFileWithoutSchemaValidation(string fileName) {
        System.IO.FileStream fileStream = null;
        System.IO.StreamReader xmlStreamReader = null;
        try {
            fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            xmlStreamReader = new System.IO.StreamReader(fileStream);
            string xmlContents = xmlStreamReader.ReadToEnd();
            xmlStreamReader.Close();
            fileStream.Close();
            return Deserialize(xmlContents);
        }
        finally {
            if ((fileStream != null)) {
                fileStream.Dispose();
            }
            if ((xmlStreamReader != null)) {
                xmlStreamReader.Dispose();
            }
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
[SerializableAttribute()]
[DesignerCategoryAttribute("code")]
public class InstallationConfiguration {
    
    private System.Collections.Generic.List<ProductConfigurationInfo> _products;

    private System.Collections.Generic.List<MatlabConfigurationInfo> _matlabIntegrations;

    private bool _ignore;

    private bool _isActive;

    private static System.Xml.Serialization.XmlSerializer _serializer;

    public InstallationConfiguration() {
        this._matlabIntegrations = new System.Collections.Generic.List<MatlabConfigurationInfo>();
        this._products = new System.Collections.Generic.List<ProductConfigurationInfo>();
    }

    [System.Xml.Serialization.XmlArrayItem("Product", IsNullable=false)]
    public System.Collections.Generic.List<ProductConfigurationInfo> Products {
        get {
            return this._products;
        }
        set {
            this._products = value;
        }
    }


    [System.Xml.Serialization.XmlArrayItem("Matlab", IsNullable=false)]
    public System.Collections.Generic.List<MatlabConfigurationInfo> MatlabIntegrations {
        get {
            return this._matlabIntegrations;
        }
        set {
            this._matlabIntegrations = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool Ignore {
        get {
            return this._ignore;
        }
        set {
            this._ignore = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool IsActive {
        get {
            return this._isActive;
        }
        set {
            this._isActive = value;
        }
    }

    private static System.Xml.Serialization.XmlSerializer SerializerXML {
        get {
            if ((_serializer == null)) {
                _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(InstallationConfiguration));
            }
            return _serializer;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ProductsSpecified {
        get {
            return !object.Equals(this._products, null);
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MatlabIntegrationsSpecified {
        get {
            return !object.Equals(this._matlabIntegrations, null);
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool IgnoreSpecified {
        get {
            return !object.Equals(this._ignore, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool IsActiveSpecified {
        get {
            return !object.Equals(this._isActive, null);
        }
    }
    
    /// Serialize a <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object to the XML string.
    public virtual string Serialize() {
        System.IO.StreamReader streamReader = null;
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            System.Xml.XmlWriter xmlWriter = XmlWriter.Create(memoryStream, writerSettings);
            SerializerXML.Serialize(xmlWriter, this);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            streamReader = new System.IO.StreamReader(memoryStream);
            return streamReader.ReadToEnd();
        }
        finally {
            if ((streamReader != null)) {
                streamReader.Dispose();
            }
            if ((memoryStream != null)) {
                memoryStream.Dispose();
            }
        }
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object from an XML string.
    public static bool Deserialize(string input, out InstallationConfiguration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = Deserialize(input);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object from an XML string.
    public static bool Deserialize(string input, out InstallationConfiguration obj) {
        System.Exception e = null;
        return Deserialize(input, out obj, out e);
    }

    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object from an XML string.
    public static InstallationConfiguration Deserialize(string input) {
        System.IO.StringReader stringReader = null;
        try {
            stringReader = new System.IO.StringReader(input);
            return (InstallationConfiguration)SerializerXML.Deserialize(XmlReader.Create(stringReader));
        }
        finally {
            if ((stringReader != null)) {
                stringReader.Dispose();
            }
        }
    }

    public static InstallationConfiguration Deserialize(System.IO.Stream s)
    {
        return (InstallationConfiguration)SerializerXML.Deserialize(s);
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception) {
        exception = null;
        try {
            SaveToFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception e) {
            exception = e;
            return false;
        }
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    public virtual void SaveToFileWithoutSchemaValidation(string fileName) {
        System.IO.StreamWriter streamWriter = null;
        try {
            string xmlString = Serialize();
            System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
            streamWriter = xmlFile.CreateText();
            streamWriter.WriteLine(xmlString);
            streamWriter.Close();
        }
        finally {
            if ((streamWriter != null)) {
                streamWriter.Dispose();
            }
        }
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationConfiguration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = LoadFromFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationConfiguration obj) {
        System.Exception exception = null;
        return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
    }

    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <returns>deserialized <see cref="torneTec.SessionManager.Configuration.InstallationConfiguration" /> object</returns>
    public static InstallationConfiguration LoadFromFileWithoutSchemaValidation(string fileName) {
        System.IO.FileStream fileStream = null;
        System.IO.StreamReader xmlStreamReader = null;
        try {
            fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            xmlStreamReader = new System.IO.StreamReader(fileStream);
            string xmlContents = xmlStreamReader.ReadToEnd();
            xmlStreamReader.Close();
            fileStream.Close();
            return Deserialize(xmlContents);
        }
        finally {
            if ((fileStream != null)) {
                fileStream.Dispose();
            }
            if ((xmlStreamReader != null)) {
                xmlStreamReader.Dispose();
            }
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
[SerializableAttribute()]
[DesignerCategoryAttribute("code")]
public class ProductConfigurationInfo {
    
    private ProductConfiguration _configuration;

    private string _uniqueName;

    private string _displayName;

    private static System.Xml.Serialization.XmlSerializer _serializer;

    public ProductConfigurationInfo() {
        this._configuration = new ProductConfiguration();
    }
    
    public ProductConfiguration Configuration {
        get {
            return this._configuration;
        }
        set {
            this._configuration = value;
        }
    }

    [System.Xml.Serialization.XmlAttribute(DataType="normalizedString")]
    public string UniqueName {
        get {
            return this._uniqueName;
        }
        set {
            this._uniqueName = value;
        }
    }

    [System.Xml.Serialization.XmlAttribute(DataType="normalizedString")]
    public string DisplayName {
        get {
            return this._displayName;
        }
        set {
            this._displayName = value;
        }
    }

    private static System.Xml.Serialization.XmlSerializer SerializerXML {
        get {
            if ((_serializer == null)) {
                _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(ProductConfigurationInfo));
            }
            return _serializer;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ConfigurationSpecified {
        get {
            return !object.Equals(this._configuration, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool UniqueNameSpecified {
        get {
            return !object.Equals(this._uniqueName, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DisplayNameSpecified {
        get {
            return !object.Equals(this._displayName, null);
        }
    }
    
    /// Serialize a <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object to the XML string.
    public virtual string Serialize() {
        System.IO.StreamReader streamReader = null;
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            System.Xml.XmlWriter xmlWriter = XmlWriter.Create(memoryStream, writerSettings);
            SerializerXML.Serialize(xmlWriter, this);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            streamReader = new System.IO.StreamReader(memoryStream);
            return streamReader.ReadToEnd();
        }
        finally {
            if ((streamReader != null)) {
                streamReader.Dispose();
            }
            if ((memoryStream != null)) {
                memoryStream.Dispose();
            }
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object from an XML string.
    public static bool Deserialize(string input, out ProductConfigurationInfo obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = Deserialize(input);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object from an XML string.
    public static bool Deserialize(string input, out ProductConfigurationInfo obj) {
        System.Exception e = null;
        return Deserialize(input, out obj, out e);
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object from an XML string.
    public static ProductConfigurationInfo Deserialize(string input) {
        System.IO.StringReader stringReader = null;
        try {
            stringReader = new System.IO.StringReader(input);
            return (ProductConfigurationInfo)SerializerXML.Deserialize(XmlReader.Create(stringReader));
        }
        finally {
            if ((stringReader != null)) {
                stringReader.Dispose();
            }
        }
    }


    public static ProductConfigurationInfo Deserialize(System.IO.Stream s)
    {
        return (ProductConfigurationInfo)SerializerXML.Deserialize(s);
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception) {
        exception = null;
        try {
            SaveToFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception e) {
            exception = e;
            return false;
        }
    }
    
    /// Serializes current <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    public virtual void SaveToFileWithoutSchemaValidation(string fileName) {
        System.IO.StreamWriter streamWriter = null;
        try {
            string xmlString = Serialize();
            System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
            streamWriter = xmlFile.CreateText();
            streamWriter.WriteLine(xmlString);
            streamWriter.Close();
        }
        finally {
            if ((streamWriter != null)) {
                streamWriter.Dispose();
            }
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ProductConfigurationInfo obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = LoadFromFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ProductConfigurationInfo obj) {
        System.Exception exception = null;
        return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <returns>deserialized <see cref="torneTec.SessionManager.Configuration.ProductConfigurationInfo" /> object</returns>
    public static ProductConfigurationInfo LoadFromFileWithoutSchemaValidation(string fileName) {
        System.IO.FileStream fileStream = null;
        System.IO.StreamReader xmlStreamReader = null;
        try {
            fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            xmlStreamReader = new System.IO.StreamReader(fileStream);
            string xmlContents = xmlStreamReader.ReadToEnd();
            xmlStreamReader.Close();
            fileStream.Close();
            return Deserialize(xmlContents);
        }
        finally {
            if ((fileStream != null)) {
                fileStream.Dispose();
            }
            if ((xmlStreamReader != null)) {
                xmlStreamReader.Dispose();
            }
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
[SerializableAttribute()]
[DesignerCategoryAttribute("code")]
public class ProductConfiguration {
    
    private System.Collections.Generic.List<MaintenanceExtensionConfigurationInfo> _maintenanceExtensions;

    private bool _isInstalled;

    private string _majorVersion;

    private string _minorVersion;

    private string _maintenanceVersion;

    private string _buildVersion;

    private static System.Xml.Serialization.XmlSerializer _serializer;

    public ProductConfiguration() {
        this._maintenanceExtensions = new System.Collections.Generic.List<MaintenanceExtensionConfigurationInfo>();
    }
    
    [System.Xml.Serialization.XmlArrayItem("MaintenanceExtension", IsNullable=false)]
    public System.Collections.Generic.List<MaintenanceExtensionConfigurationInfo> MaintenanceExtensions {
        get {
            return this._maintenanceExtensions;
        }
        set {
            this._maintenanceExtensions = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool IsInstalled {
        get {
            return this._isInstalled;
        }
        set {
            this._isInstalled = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MajorVersion {
        get {
            return this._majorVersion;
        }
        set {
            this._majorVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MinorVersion {
        get {
            return this._minorVersion;
        }
        set {
            this._minorVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MaintenanceVersion {
        get {
            return this._maintenanceVersion;
        }
        set {
            this._maintenanceVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string BuildVersion {
        get {
            return this._buildVersion;
        }
        set {
            this._buildVersion = value;
        }
    }

    private static System.Xml.Serialization.XmlSerializer SerializerXML {
        get {
            if ((_serializer == null)) {
                _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(ProductConfiguration));
            }
            return _serializer;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MaintenanceExtensionsSpecified {
        get {
            return !object.Equals(this._maintenanceExtensions, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool IsInstalledSpecified {
        get {
            return !object.Equals(this._isInstalled, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MajorVersionSpecified {
        get {
            return !object.Equals(this._majorVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MinorVersionSpecified {
        get {
            return !object.Equals(this._minorVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MaintenanceVersionSpecified {
        get {
            return !object.Equals(this._maintenanceVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BuildVersionSpecified {
        get {
            return !object.Equals(this._buildVersion, null);
        }
    }
    
    /// Serialize a <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object to the XML string.
    public virtual string Serialize() {
        System.IO.StreamReader streamReader = null;
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            System.Xml.XmlWriter xmlWriter = XmlWriter.Create(memoryStream, writerSettings);
            SerializerXML.Serialize(xmlWriter, this);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            streamReader = new System.IO.StreamReader(memoryStream);
            return streamReader.ReadToEnd();
        }
        finally {
            if ((streamReader != null)) {
                streamReader.Dispose();
            }
            if ((memoryStream != null)) {
                memoryStream.Dispose();
            }
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object from an XML string.
    public static bool Deserialize(string input, out ProductConfiguration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = Deserialize(input);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object from an XML string.
    public static bool Deserialize(string input, out ProductConfiguration obj) {
        System.Exception e = null;
        return Deserialize(input, out obj, out e);
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object from an XML string.
    public static ProductConfiguration Deserialize(string input) {
        System.IO.StringReader stringReader = null;
        try {
            stringReader = new System.IO.StringReader(input);
            return (ProductConfiguration)SerializerXML.Deserialize(XmlReader.Create(stringReader));
        }
        finally {
            if ((stringReader != null)) {
                stringReader.Dispose();
            }
        }
    }
    
    public static ProductConfiguration Deserialize(System.IO.Stream s)
    {
        return (ProductConfiguration)SerializerXML.Deserialize(s);
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception) {
        exception = null;
        try {
            SaveToFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception e) {
            exception = e;
            return false;
        }
    }
    
    /// Serializes current <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    public virtual void SaveToFileWithoutSchemaValidation(string fileName) {
        System.IO.StreamWriter streamWriter = null;
        try {
            string xmlString = Serialize();
            System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
            streamWriter = xmlFile.CreateText();
            streamWriter.WriteLine(xmlString);
            streamWriter.Close();
        }
        finally {
            if ((streamWriter != null)) {
                streamWriter.Dispose();
            }
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ProductConfiguration obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = LoadFromFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ProductConfiguration obj) {
        System.Exception exception = null;
        return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <returns>deserialized <see cref="torneTec.SessionManager.Configuration.ProductConfiguration" /> object</returns>
    public static ProductConfiguration LoadFromFileWithoutSchemaValidation(string fileName) {
        System.IO.FileStream fileStream = null;
        System.IO.StreamReader xmlStreamReader = null;
        try {
            fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            xmlStreamReader = new System.IO.StreamReader(fileStream);
            string xmlContents = xmlStreamReader.ReadToEnd();
            xmlStreamReader.Close();
            fileStream.Close();
            return Deserialize(xmlContents);
        }
        finally {
            if ((fileStream != null)) {
                fileStream.Dispose();
            }
            if ((xmlStreamReader != null)) {
                xmlStreamReader.Dispose();
            }
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
[SerializableAttribute()]
[DesignerCategoryAttribute("code")]
public class MaintenanceExtensionConfigurationInfo {
    
    private MaintenanceExtensionConfiguration _configuration;

    private string _id;

    private ExtensionKind _kind;

    private string _majorVersion;

    private string _minorVersion;

    private string _maintenanceVersion;

    private string _buildVersion;

    private string _patchLevel;

    private string _hotfixLevel;

    private string _displayName;

    private string _fileName;

    private static System.Xml.Serialization.XmlSerializer _serializer;

    public MaintenanceExtensionConfigurationInfo() {
        this._configuration = new MaintenanceExtensionConfiguration();
    }
    
    public MaintenanceExtensionConfiguration Configuration {
        get {
            return this._configuration;
        }
        set {
            this._configuration = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
    public string ID {
        get {
            return this._id;
        }
        set {
            this._id = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ExtensionKind Kind {
        get {
            return this._kind;
        }
        set {
            this._kind = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MajorVersion {
        get {
            return this._majorVersion;
        }
        set {
            this._majorVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MinorVersion {
        get {
            return this._minorVersion;
        }
        set {
            this._minorVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string MaintenanceVersion {
        get {
            return this._maintenanceVersion;
        }
        set {
            this._maintenanceVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string BuildVersion {
        get {
            return this._buildVersion;
        }
        set {
            this._buildVersion = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string PatchLevel {
        get {
            return this._patchLevel;
        }
        set {
            this._patchLevel = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
    public string HotfixLevel {
        get {
            return this._hotfixLevel;
        }
        set {
            this._hotfixLevel = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
    public string DisplayName {
        get {
            return this._displayName;
        }
        set {
            this._displayName = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="normalizedString")]
    public string FileName {
        get {
            return this._fileName;
        }
        set {
            this._fileName = value;
        }
    }

    private static System.Xml.Serialization.XmlSerializer SerializerXML {
        get {
            if ((_serializer == null)) {
                _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(MaintenanceExtensionConfigurationInfo));
            }
            return _serializer;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ConfigurationSpecified {
        get {
            return !object.Equals(this._configuration, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KindSpecified {
        get {
            return !object.Equals(this._kind, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MajorVersionSpecified {
        get {
            return !object.Equals(this._majorVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MinorVersionSpecified {
        get {
            return !object.Equals(this._minorVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MaintenanceVersionSpecified {
        get {
            return !object.Equals(this._maintenanceVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool BuildVersionSpecified {
        get {
            return !object.Equals(this._buildVersion, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PatchLevelSpecified {
        get {
            return !object.Equals(this._patchLevel, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool HotfixLevelSpecified {
        get {
            return !object.Equals(this._hotfixLevel, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DisplayNameSpecified {
        get {
            return !object.Equals(this._displayName, null);
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool FileNameSpecified {
        get {
            return !object.Equals(this._fileName, null);
        }
    }
    
    /// Serialize a <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object to the XML string.
    public virtual string Serialize() {
        System.IO.StreamReader streamReader = null;
        System.IO.MemoryStream memoryStream = null;
        try {
            memoryStream = new System.IO.MemoryStream();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "  ";
            System.Xml.XmlWriter xmlWriter = XmlWriter.Create(memoryStream, writerSettings);
            SerializerXML.Serialize(xmlWriter, this);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            streamReader = new System.IO.StreamReader(memoryStream);
            return streamReader.ReadToEnd();
        }
        finally {
            if ((streamReader != null)) {
                streamReader.Dispose();
            }
            if ((memoryStream != null)) {
                memoryStream.Dispose();
            }
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object from an XML string.
    public static bool Deserialize(string input, out MaintenanceExtensionConfigurationInfo obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = Deserialize(input);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object from an XML string.
    public static bool Deserialize(string input, out MaintenanceExtensionConfigurationInfo obj) {
        System.Exception e = null;
        return Deserialize(input, out obj, out e);
    }
    
    /// Deserializes a <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object from an XML string.
    public static MaintenanceExtensionConfigurationInfo Deserialize(string input) {
        System.IO.StringReader stringReader = null;
        try {
            stringReader = new System.IO.StringReader(input);
            return (MaintenanceExtensionConfigurationInfo)SerializerXML.Deserialize(XmlReader.Create(stringReader));
        }
        finally {
            if ((stringReader != null)) {
                stringReader.Dispose();
            }
        }
    }
    
    public static MaintenanceExtensionConfigurationInfo Deserialize(System.IO.Stream s)
    {
        return (MaintenanceExtensionConfigurationInfo)SerializerXML.Deserialize(s);
    }

    /// Serializes current <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception) {
        exception = null;
        try {
            SaveToFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception e) {
            exception = e;
            return false;
        }
    }
    
    /// Serializes current <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object into a file without schema validation.
    /// <param name="fileName">full path of outupt xml file</param>
    public virtual void SaveToFileWithoutSchemaValidation(string fileName) {
        System.IO.StreamWriter streamWriter = null;
        try {
            string xmlString = Serialize();
            System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
            streamWriter = xmlFile.CreateText();
            streamWriter.WriteLine(xmlString);
            streamWriter.Close();
        }
        finally {
            if ((streamWriter != null)) {
                streamWriter.Dispose();
            }
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object</param>
    /// <param name="exception">output parameter for catched exceptions</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out MaintenanceExtensionConfigurationInfo obj, out System.Exception exception) {
        exception = null;
        obj = null;
        try {
            obj = LoadFromFileWithoutSchemaValidation(fileName);
            return true;
        }
        catch (System.Exception ex) {
            exception = ex;
            return false;
        }
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <param name="obj">output <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object</param>
    /// <returns>true if successful / false if not</returns>
    public static bool LoadFromFileWithoutSchemaValidation(string fileName, out MaintenanceExtensionConfigurationInfo obj) {
        System.Exception exception = null;
        return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
    }
    
    /// Deserializes workflow markup into an <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object without schema validation.
    /// <param name="fileName">full path of input xml file</param>
    /// <returns>deserialized <see cref="torneTec.SessionManager.Configuration.MaintenanceExtensionConfigurationInfo" /> object</returns>
    public static MaintenanceExtensionConfigurationInfo LoadFromFileWithoutSchemaValidation(string fileName) {
        System.IO.FileStream fileStream = null;
        System.IO.StreamReader xmlStreamReader = null;
        try {
            fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            xmlStreamReader = new System.IO.StreamReader(fileStream);
            string xmlContents = xmlStreamReader.ReadToEnd();
            xmlStreamReader.Close();
            fileStream.Close();
            return Deserialize(xmlContents);
        }
        finally {
            if ((fileStream != null)) {
                fileStream.Dispose();
            }
            if ((xmlStreamReader != null)) {
                xmlStreamReader.Dispose();
            }
        }
    }
}
}
