using torneTec.SessionManager.InstallationExtensions;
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
	public class InstallationRestriction
	{

		private string _id;

		private Restriction _restriction;

		private string _displayName;

		private static XmlSerializer _serializer;
		internal InstallationRestriction(InstallationExtensions.InstallationRestriction wrappedItem)
		{
			this.ID = wrappedItem.ID;
			this.Restriction = wrappedItem.Restriction;
			this.DisplayName = wrappedItem.DisplayName;
		}

		public InstallationRestriction()
		{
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

		[XmlAttribute()]
		public Restriction Restriction
		{
			get
			{
				return this._restriction;
			}
			set
			{
				this._restriction = value;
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
					_serializer = new XmlSerializerFactory().CreateSerializer(typeof(InstallationRestriction));
				}
				return _serializer;
			}
		}

		[XmlIgnore()]
		public bool RestrictionSpecified
		{
			get
			{
				return !object.Equals(this._restriction, null);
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

		public static bool Deserialize(string input, out InstallationRestriction obj, out System.Exception exception)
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

		public static bool Deserialize(string input, out InstallationRestriction obj)
		{
			System.Exception exception = null;
			return Deserialize(input, out obj, out exception);
		}

		public static InstallationRestriction Deserialize(string input)
		{
			StringReader stringReader = null;
			try
			{
				stringReader = new StringReader(input);
				return ((InstallationRestriction)(SerializerXML.Deserialize(XmlReader.Create(stringReader))));
			}
			finally
			{
				if ((stringReader != null))
				{
					stringReader.Dispose();
				}
			}
		}

		public static InstallationRestriction Deserialize(Stream s)
		{
			return ((InstallationRestriction)(SerializerXML.Deserialize(s)));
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

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationRestriction obj, out System.Exception exception)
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

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationRestriction obj)
		{
			System.Exception exception = null;
			return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
		}

		public static InstallationRestriction LoadFromFileWithoutSchemaValidation(string fileName)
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
