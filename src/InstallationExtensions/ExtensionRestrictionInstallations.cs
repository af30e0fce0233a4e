using System.Collections.Generic;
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
    public class ExtensionRestrictionInstallations {

        public ExtensionRestrictionInstallations()
        {
            Installation = new List<InstallationRestriction>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Installation")]
        public List<InstallationRestriction> Installation { get; set; }

        private static XmlSerializer _serializer;

        private static XmlSerializer SerializerXML
        {
            get
            {
                if (_serializer == null)
                    _serializer = new XmlSerializerFactory().CreateSerializer(typeof(ExtensionRestrictionInstallations));

                return _serializer;
            }
        }

        [XmlIgnore]
        public bool InstallationSpecified
        {
            get { return Installation != null; }
        }

        /// <summary>
        /// Serialize object of type ExtensionRestrictionInstallations into a string.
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
        /// Deserializes an object of type ExtensionRestrictionInstallations from xml (no schema validation).
        /// </summary>
        /// <param name="input">ExtensionRestrictionInstallations as xml string</param>
        /// <param name="obj">object of type ExtensionRestrictionInstallations</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool Deserialize(string input, out ExtensionRestrictionInstallations obj, out System.Exception exception)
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

        public static bool Deserialize(string input, out ExtensionRestrictionInstallations obj)
        {
            System.Exception exception = null;
            return Deserialize(input, out obj, out exception);
        }

        public static ExtensionRestrictionInstallations Deserialize(string input)
        {
            using (StringReader reader = new StringReader(input))
            {
                return ((ExtensionRestrictionInstallations)(SerializerXML.Deserialize(XmlReader.Create(reader))));
            }
        }

        public static ExtensionRestrictionInstallations Deserialize(System.IO.Stream s)
        {
            return ((ExtensionRestrictionInstallations)(SerializerXML.Deserialize(s)));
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
        /// Save XML file representing the object of type ExtensionRestrictionInstallations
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
        /// Create object of type ExtensionRestrictionInstallations from XML file.
        /// </summary>
        /// <param name="fileName">Path and name of the XML file</param>
        /// <param name="obj">Object of type ExtensionRestrictionInstallations</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ExtensionRestrictionInstallations obj, out System.Exception exception)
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

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out ExtensionRestrictionInstallations obj)
        {
            System.Exception exception = null;
            return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
        }

        public static ExtensionRestrictionInstallations LoadFromFileWithoutSchemaValidation(string fileName)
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
