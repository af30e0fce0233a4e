using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.CodeDom.Compiler;

namespace torneTec.SessionManager.InstallationExtensions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Predecessor {

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "normalizedString")]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MajorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MinorVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string MaintenanceVersion { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string BuildVersion { get; set; }

        private static XmlSerializer _serializer;
        private static XmlSerializer SerializerXML
        {
            get
            {
                if (_serializer == null)
                    _serializer = new XmlSerializerFactory().CreateSerializer(typeof(Predecessor));

                return _serializer;
            }
        }

        [XmlIgnore]
        public bool MajorVersionSpecified
        {
            get
            {
                return MajorVersion != null;
            }
        }

        [XmlIgnore]
        public bool MinorVersionSpecified
        {
            get
            {
                return MinorVersion != null;
            }
        }

        [XmlIgnore]
        public bool MaintenanceVersionSpecified
        {
            get
            {
                return MaintenanceVersion != null;
            }
        }

        [XmlIgnore]
        public bool BuildVersionSpecified
        {
            get
            {
                return BuildVersion != null;
            }
        }

        /// <summary>
        /// Serialize object of type Predecessor into a string.
        /// </summary>
        public virtual string Serialize()
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                XmlWriterSettings ws = new XmlWriterSettings { Indent = true, IndentChars = ("  ") };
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
        /// Deserializes an object of type Predecessor from xml (no schema validation).
        /// </summary>
        /// <param name="input">Predecessor as xml string</param>
        /// <param name="obj">object of type Predecessor</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool Deserialize(string input, out Predecessor obj, out Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = Deserialize(input);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool Deserialize(string input, out Predecessor obj)
        {
            Exception exception = null;
            return Deserialize(input, out obj, out exception);
        }

        public static Predecessor Deserialize(string input)
        {
            using (StringReader reader = new StringReader(input))
            {
                return (Predecessor)SerializerXML.Deserialize(XmlReader.Create(reader));
            }
        }

        public static Predecessor Deserialize(Stream s)
        {
            return (Predecessor)SerializerXML.Deserialize(s);
        }

        public virtual bool SaveToFileWithoutSchemaValidation(string fileName, out Exception exception)
        {
            exception = null;
            try
            {
                SaveToFileWithoutSchemaValidation(fileName);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Save XML file representing the object of type Predecessor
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
        /// Create object of type Predecessor from XML file.
        /// </summary>
        /// <param name="fileName">Path and name of the XML file</param>
        /// <param name="obj">Object of type Predecessor</param>
        /// <param name="exception">if exception occurs, the caught exception</param>
        /// <returns>true if successed</returns>
        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Predecessor obj, out Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = LoadFromFileWithoutSchemaValidation(fileName);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out Predecessor obj)
        {
            Exception exception = null;
            return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
        }

        public static Predecessor LoadFromFileWithoutSchemaValidation(string fileName)
        {
            FileStream fs = null;
            StreamReader reader = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                reader = new StreamReader(fs);
                var input = reader.ReadToEnd();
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
