using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace torneTec.SessionManager.Configuration
{
	[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
	[SerializableAttribute()]
	[DesignerCategoryAttribute("code")]
	public class InstallationDeviationInfo
	{

		private InstallationDeviation _deviation;

		private string _id;

		private string _installationType;

		private string _release;

		private string _displayName;

		private static XmlSerializer _serializer;

		public InstallationDeviationInfo(InstallationConfigurationInfo currentInst)
		{
			this.ID = currentInst.ID;
			this.InstallationType = currentInst.InstallationType;
			this.Release = currentInst.Release;
			this.DisplayName = currentInst.DisplayName;
		}
		internal bool HasDeviations { get; set; }

		public InstallationDeviationInfo()
		{
			this._deviation = new InstallationDeviation();
		}

		public InstallationDeviation Deviation
		{
			get
			{
				return this._deviation;
			}
			set
			{
				this._deviation = value;
			}
		}

		[XmlAttribute(DataType = "normalizedString")]
		public string ID
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		[XmlAttribute(DataType = "normalizedString")]
		public string InstallationType
		{
			get
			{
				return this._installationType;
			}
			set
			{
				this._installationType = value;
			}
		}

		[XmlAttribute(DataType = "normalizedString")]
		public string Release
		{
			get
			{
				return this._release;
			}
			set
			{
				this._release = value;
			}
		}

		[XmlAttribute(DataType = "normalizedString")]
		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				this._displayName = value;
			}
		}
		private static XmlSerializer SerializerXML
		{
			get
			{
				if ((_serializer == null))
				{
					_serializer = new XmlSerializerFactory().CreateSerializer(typeof(InstallationDeviationInfo));
				}
				return _serializer;
			}
		}

		[XmlIgnore()]
		public bool DeviationSpecified
		{
			get
			{
				return !object.Equals(this._deviation, null);
			}
		}

		[XmlIgnore()]
		public bool InstallationTypeSpecified
		{
			get
			{
				return !object.Equals(this._installationType, null);
			}
		}

		[XmlIgnore()]
		public bool ReleaseSpecified
		{
			get
			{
				return !object.Equals(this._release, null);
			}
		}

		[XmlIgnore()]
		public bool DisplayNameSpecified
		{
			get
			{
				return !object.Equals(this._displayName, null);
			}
		}

		public virtual string Serialize()
		{
			StreamReader reader = null;
			MemoryStream memoryStream = null;
			try
			{
				/* read back the contents */
				memoryStream = new MemoryStream();
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "  ";
				XmlWriter writer = XmlWriter.Create(memoryStream, settings);
				SerializerXML.Serialize(writer, this);
				memoryStream.Seek(0, SeekOrigin.Begin);
				reader = new StreamReader(memoryStream);
				return reader.ReadToEnd();
			}
			finally
			{
				if ((reader != null))
				{
					reader.Dispose();
				}
				if ((memoryStream != null))
				{
					memoryStream.Dispose();
				}
			}
		}

		public static bool Deserialize(string input, out InstallationDeviationInfo obj, out System.Exception exception)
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

		public static bool Deserialize(string input, out InstallationDeviationInfo obj)
		{
			System.Exception exception = null;
			return Deserialize(input, out obj, out exception);
		}

		public static InstallationDeviationInfo Deserialize(string input)
		{
			StringReader stringReader = null;
			try
			{
				stringReader = new StringReader(input);
				return ((InstallationDeviationInfo)(SerializerXML.Deserialize(XmlReader.Create(stringReader))));
			}
			finally
			{
				if ((stringReader != null))
				{
					stringReader.Dispose();
				}
			}
		}

		public static InstallationDeviationInfo Deserialize(Stream s)
		{
			return ((InstallationDeviationInfo)(SerializerXML.Deserialize(s)));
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
			StreamWriter file = null;
			try
			{
				string xmlString = this.Serialize();
				FileInfo flInfo = new FileInfo(fileName);
				file = flInfo.CreateText();
				file.WriteLine(xmlString);
				file.Close();
			}
			finally
			{
				if ((file != null))
				{
					file.Dispose();
				}
			}
		}

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationDeviationInfo obj, out System.Exception exception)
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

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationDeviationInfo obj)
		{
			System.Exception exception = null;
			return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
		}

		public static InstallationDeviationInfo LoadFromFileWithoutSchemaValidation(string fileName)
		{
			FileStream file = null;
			StreamReader sr = null;
			try
			{
				file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				sr = new StreamReader(file);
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
