namespace torneTec.SessionManager.Configuration
{
    using System;
    using System.Xml.Serialization;
    using torneTec.SessionManager.InstallationExtensions;

    /// <remarks/>
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Extension
    {

        /// <remarks/>
        private TargetInstallation _targetInstallation;

        /// <remarks/>
        private ExtensionPredecessors _predecessors;

        /// <remarks/>
        private ExtensionRestriction _restriction;

        /// <remarks/>
        private string _id;

        /// <remarks/>
        private ExtensionKind _kind;

        /// <remarks/>
        private string _displayName;

        /// <remarks/>
        private string _fileName;

        /// <remarks/>
        private string _description;

        /// <remarks/>
        private bool _sMSRequired;

        /// <remarks/>
        private System.DateTime _publishDate;

        /// <remarks/>
        private string _informationPageURL;

        /// <remarks/>
        private string _downloadURL;

        /// <remarks/>
        private string _filePath;

        /// <remarks/>
        private string _readme;

        /// <remarks/>
        private string _legalInformation;

        /// <remarks/>
        private string _majorVersion;

        /// <remarks/>
        private string _minorVersion;

        /// <remarks/>
        private string _maintenanceVersion;

        /// <remarks/>
        private string _buildVersion;
        public Extension(torneTec.SessionManager.InstallationExtensions.Extension wrappedItem)
        {
            ID = wrappedItem.ID;
            Kind = wrappedItem.Kind;
            DisplayName = wrappedItem.DisplayName;
            FileName = wrappedItem.FileName;
            Description = wrappedItem.Description;
            SMSRequired = wrappedItem.SMSRequired;
            PublishDate = wrappedItem.PublishDate;
            InformationPageURL = wrappedItem.InformationPageURL;
            DownloadURL = wrappedItem.DownloadURL;
            FilePath = wrappedItem.FilePath;
            Readme = wrappedItem.Readme;
            LegalInformation = wrappedItem.LegalInformation;
            MajorVersion = wrappedItem.MajorVersion;
            MinorVersion = wrappedItem.MinorVersion;
            MaintenanceVersion = wrappedItem.MaintenanceVersion;
            BuildVersion = wrappedItem.BuildVersion;
            TargetInstallation = new TargetInstallation(wrappedItem.TargetInstallation);

            if (wrappedItem.PredecessorsSpecified)
            {
                Predecessors = new ExtensionPredecessors();
                foreach (var predecessor in wrappedItem.Predecessors.Predecessor)
                {
                    Predecessors.Predecessor.Add(predecessor);
                }
            }

            if (wrappedItem.RestrictionSpecified)
            {
                Restriction = new ExtensionRestriction();
                if (wrappedItem.Restriction.ProductsSpecified)
                {
                    Restriction.Products = new ExtensionRestrictionProducts();
                    foreach (var product in wrappedItem.Restriction.Products.Product)
                    {
                        Restriction.Products.Product.Add(new ProductRestriction(product));
                    }
                }
                if (wrappedItem.Restriction.InstallationsSpecified)
                {
                    Restriction.Installations = new ExtensionRestrictionInstallations();
                    foreach (var installation in wrappedItem.Restriction.Installations.Installation)
                    {
                        Restriction.Installations.Installation.Add(installation);
                    }
                }
                if (wrappedItem.Restriction.MaintenanceExtensionsSpecified)
                {
                    Restriction.MaintenanceExtensions = new ExtensionRestrictionMaintenanceExtensions();
                    foreach (var extension in wrappedItem.Restriction.MaintenanceExtensions.MaintenanceExtension)
                    {
                        Restriction.MaintenanceExtensions.MaintenanceExtension.Add(new MaintenanceExtensionRestriction(extension));
                    }
                }
            }
        }
        /// <remarks/>
        public Extension()
        {
            _restriction = new ExtensionRestriction();
            _predecessors = new ExtensionPredecessors();
            _targetInstallation = new TargetInstallation();
        }

        /// <remarks/>
        public TargetInstallation TargetInstallation
        {
            get
            {
                return _targetInstallation;
            }
            set
            {
                _targetInstallation = value;
            }
        }

        /// <remarks/>
        public ExtensionPredecessors Predecessors
        {
            get
            {
                return _predecessors;
            }
            set
            {
                _predecessors = value;
            }
        }

        /// <remarks/>
        public ExtensionRestriction Restriction
        {
            get
            {
                return _restriction;
            }
            set
            {
                _restriction = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ExtensionKind Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                _kind = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SMSRequired
        {
            get
            {
                return _sMSRequired;
            }
            set
            {
                _sMSRequired = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime PublishDate
        {
            get
            {
                return _publishDate;
            }
            set
            {
                _publishDate = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string InformationPageURL
        {
            get
            {
                return _informationPageURL;
            }
            set
            {
                _informationPageURL = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string DownloadURL
        {
            get
            {
                return _downloadURL;
            }
            set
            {
                _downloadURL = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string Readme
        {
            get
            {
                return _readme;
            }
            set
            {
                _readme = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "anyURI")]
        public string LegalInformation
        {
            get
            {
                return _legalInformation;
            }
            set
            {
                _legalInformation = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion
        {
            get
            {
                return _majorVersion;
            }
            set
            {
                _majorVersion = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion
        {
            get
            {
                return _minorVersion;
            }
            set
            {
                _minorVersion = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion
        {
            get
            {
                return _maintenanceVersion;
            }
            set
            {
                _maintenanceVersion = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion
        {
            get
            {
                return _buildVersion;
            }
            set
            {
                _buildVersion = value;
            }
        }

        private static System.Xml.Serialization.XmlSerializer SerializerXML
        {
            get
            {
                if ((_serializer == null))
                {
                    _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(Extension));
                }
                return _serializer;
            }
        }
        private static System.Xml.Serialization.XmlSerializer _serializer;

        [XmlIgnoreAttribute()]
        public bool TargetInstallationSpecified
        {
            get
            {
                return !object.Equals(_targetInstallation, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool PredecessorsSpecified
        {
            get
            {
                return !object.Equals(_predecessors, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool RestrictionSpecified
        {
            get
            {
                return !object.Equals(_restriction, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool KindSpecified
        {
            get
            {
                return !object.Equals(_kind, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool DisplayNameSpecified
        {
            get
            {
                return !object.Equals(_displayName, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool FileNameSpecified
        {
            get
            {
                return !object.Equals(_fileName, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool DescriptionSpecified
        {
            get
            {
                return !object.Equals(_description, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool SMSRequiredSpecified
        {
            get
            {
                return !object.Equals(_sMSRequired, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool PublishDateSpecified
        {
            get
            {
                return !object.Equals(_publishDate, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool InformationPageURLSpecified
        {
            get
            {
                return !object.Equals(_informationPageURL, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool DownloadURLSpecified
        {
            get
            {
                return !object.Equals(_downloadURL, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool FilePathSpecified
        {
            get
            {
                return !object.Equals(_filePath, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool ReadmeSpecified
        {
            get
            {
                return !object.Equals(_readme, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool LegalInformationSpecified
        {
            get
            {
                return !object.Equals(_legalInformation, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool MajorVersionSpecified
        {
            get
            {
                return !object.Equals(_majorVersion, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool MinorVersionSpecified
        {
            get
            {
                return !object.Equals(_minorVersion, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool MaintenanceVersionSpecified
        {
            get
            {
                return !object.Equals(_maintenanceVersion, null);
            }
        }

        [XmlIgnoreAttribute()]
        public bool BuildVersionSpecified
        {
            get
            {
                return !object.Equals(_buildVersion, null);
            }
        }

        public virtual string Serialize()
        {
            System.IO.StreamReader streamReader = null;
            System.IO.MemoryStream memoryStream = null;
            try
            {
                memoryStream = new System.IO.MemoryStream();
                System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.IndentChars = "  ";
                System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(memoryStream, xmlSettings);
                SerializerXML.Serialize(xmlWriter, this);
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                streamReader = new System.IO.StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if ((streamReader != null))
                {
                    streamReader.Dispose();
                }
                if ((memoryStream != null))
                {
                    memoryStream.Dispose();
                }
            }
        }

        public static bool Deserialize(string input, out Extension obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = Deserialize(input);
                return true;
            }
            catch (System.Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static bool Deserialize(string input, out Extension obj)
        {
            System.Exception exception = null;
            return Deserialize(input, out obj, out exception);
        }

        public static Extension Deserialize(string input)
        {
            System.IO.StringReader stringReader = null;
            try
            {
                stringReader = new System.IO.StringReader(input);
                return ((Extension)(SerializerXML.Deserialize(System.Xml.XmlReader.Create(stringReader))));
            }
            finally
            {
                if ((stringReader != null))
                {
                    stringReader.Dispose();
                }
            }
        }

        public static Extension Deserialize(System.IO.Stream s)
        {
            return ((Extension)(SerializerXML.Deserialize(s)));
        }

        public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out System.Exception exception)
        {
            exception = null;
            try
            {
                SaveToFileWithoutSchemaValidation(fileName);
                return true;
            }
            catch (System.Exception e)
            {
                exception = e;
                return false;
            }
        }

        public virtual void SaveToFileWithoutSchemaValidation(string fileName)
        {
            System.IO.StreamWriter sw = null;
            try
            {
                string xmlString = Serialize();
                System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
                sw = xmlFile.CreateText();
                sw.WriteLine(xmlString);
                sw.Close();
            }
            finally
            {
                if ((sw != null))
                {
                    sw.Dispose();
                }
            }
        }


        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Extension obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = LoadFromFileWithoutSchemaValidation(fileName);
                return true;
            }
            catch (System.Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Extension obj)
        {
            System.Exception exception = null;
            return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
        }

        public static Extension LoadFromFileWithoutSchemaValidation(string fileName)
        {
            System.IO.FileStream file = null;
            System.IO.StreamReader sr = null;
            try
            {
                file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                sr = new System.IO.StreamReader(file);
                string xmlString = sr.ReadToEnd();
                sr.Close();
                file.Close();
                return Deserialize(xmlString);
            }
            finally
            {
                if ((file != null))
                {
                    file.Dispose();
                }
                if ((sr != null))
                {
                    sr.Dispose();
                }
            }
        }
    }
}
