using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.CodeDom.Compiler;

namespace torneTec.SessionManager.InstallationExtensions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ExtensionRestriction {

        public ExtensionRestrictionInstallations Installations { get; set; }

        public ExtensionRestrictionProducts Products { get; set; }

        public ExtensionRestrictionMaintenanceExtensions MaintenanceExtensions { get; set; }

        private static XmlSerializer _serializer;

        private static XmlSerializer SerializerXML
        {
            get
            {
                if (_serializer == null)
                    _serializer = new XmlSerializerFactory().CreateSerializer(typeof(ExtensionRestriction));

                return _serializer;
            }
        }

        [XmlIgnore]
        public bool InstallationsSpecified
        {
            get { return Installations != null; }
        }

        [XmlIgnore]
        public bool ProductsSpecified
        {
            get { return Products != null; }
        }

        [XmlIgnore]
        public bool MaintenanceExtensionsSpecified
        {
            get { return MaintenanceExtensions != null; }
        }

        /// <summary>
        /// Serialize object of type ExtensionRestriction into a string.
        /// </summary>
        public virtual string Serialize()
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                XmlWriterSettings ws = new XmlWriterSettings {Indent = true, IndentChars = ("  ")};
                XmlWriter xw = XmlWriter.Create(memoryStream, ws);
                SerializerXML.Serialize(xw, this);
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Dispose();
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }

        /// <summary>
        /// Deserializes an object of type ExtensionRestriction from xml (no schema validation).
        /// </summary>
        /// <param name="input">ExtensionRestriction as xml string</param>
        /// <param name="obj">object of type ExtensionRestriction</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool Deserialize(string input, out ExtensionRestriction obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = Deserialize(input);
                return true;
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool Deserialize(string input, out ExtensionRestriction obj)
        {
            System.Exception exception = null;
            return Deserialize(input, out obj, out exception);
        }

        public static ExtensionRestriction Deserialize(string input)
        {
            using (StringReader reader = new StringReader(input))
            {
                return ((ExtensionRestriction)(SerializerXML.Deserialize(XmlReader.Create(reader))));
            }
        }

        public static ExtensionRestriction Deserialize(System.IO.Stream s)
        {
            return ((ExtensionRestriction)(SerializerXML.Deserialize(s)));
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

        /// <summary>
        /// Save XML file representing the object of type ExtensionRestriction
        /// </summary>
        /// <param name="fileName">Name of the XML file to be saved</param>
        public virtual void SaveToFileWithoutSchemaValidation(string fileName)
        {
            StreamWriter writer = null;
            try
            {
                string result = Serialize();
                var file = new FileInfo(fileName);
                writer = file.CreateText();
                writer.WriteLine(result);
                writer.Close();
            }
            finally
            {
                if (writer != null)
                    writer.Dispose();
            }
        }

        /// <summary>
        /// Create object of type ExtensionRestriction from XML file.
        /// </summary>
        /// <param name="fileName">Path and name of the XML file</param>
        /// <param name="obj">Object of type ExtensionRestriction</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ExtensionRestriction obj, out System.Exception exception)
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

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ExtensionRestriction obj)
        {
            System.Exception exception = null;
            return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
        }

        public static ExtensionRestriction LoadFromFileWithoutSchemaValidation(string fileName)
        {
            FileStream fs = null;
            StreamReader reader = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                reader = new StreamReader(fs);
                string input = reader.ReadToEnd();
                reader.Close();
                fs.Close();
                return Deserialize(input);
            }
            finally
            {
                if (fs != null)
                    fs.Dispose();
                if (reader != null)
                    reader.Dispose();
            }
        }
    }
}
