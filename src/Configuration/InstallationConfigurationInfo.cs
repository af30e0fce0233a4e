using torneTec.Common;
using torneTec.SessionManager.InstallationExtensions;
using torneTec.SessionManager.Services;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace torneTec.SessionManager.Configuration
{
	[GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [SerializableAttribute()]
    [DesignerCategoryAttribute("code")]
	public class InstallationConfigurationInfo
	{

		private InstallationConfiguration _configuration;
		private string _id;
		private string _installationType;
		private string _release;
		private string _displayName;
		private string _version;
		private string _rootPath;
		private static XmlSerializer _serializer;

		internal InstallationConfigurationInfo(InstallationSet installationSet)
		{
			this.Configuration = new InstallationConfiguration();
			this.Configuration.Ignore = false;
			this.Configuration.IsActive = installationSet.IsActive;
			this.InstallationType = installationSet.Type.ToApiInstallationType().ToString();
			this.Release = installationSet.Release;
			this.ID = installationSet.Guid;
			this.RootPath = installationSet.RootDirectory;
			this.Configuration.IsActive = installationSet.IsActive;
			this.Version = installationSet.GetVersion();
			this.DisplayName = installationSet.DisplayName;

			var matlabIntegrations = new List<MatlabConfigurationInfo>();
			var matlabVersions = MatlabIntegrationManager.Instance.GetCompatibleMatlabInstallationsAndVersion(torneTec.Common.Matlab.MatlabPlatformFilter.MatlabX64, installationSet.RootDirectory);
			if (matlabVersions != null)
			{
				foreach (var version in matlabVersions)
				{
					var matlabIntegration = new MatlabConfigurationInfo();
					matlabIntegration.Configuration = new MatlabConfiguration();
					matlabIntegration.Configuration.IsIntegrated = MatlabIntegrationManager.Instance.IsIntegrated(installationSet.RootDirectory, version.Item3);
					if (matlabIntegration.Configuration.IsIntegrated && installationSet.SupportsPreferredMatlab())
					{
						matlabIntegration.Configuration.Preferred = MatlabIntegrationManager.Instance.IsPreferredMatlabInstallation(installationSet.RootDirectory, version.Item3);
						matlabIntegration.Configuration.PreferredSpecified = true;
					}
					matlabIntegration.Version = version.Item1;
					matlabIntegration.Release = version.Item2;
					matlabIntegrations.Add(matlabIntegration);

				}
			}
			else
			{
				SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "Could not determine the associated Matlab installations for  " + installationSet.RootDirectory + ". No Matlab integrations will be written to the xml file.", ".ctor");
			}
			this.Configuration.MatlabIntegrations.AddRange(matlabIntegrations);

			var products = new List<ProductConfigurationInfo>();
			foreach (var productItem in installationSet.Products)
			{
				var productInfo = new ProductConfigurationInfo();
				productInfo.UniqueName = productItem.UniqueName;
				productInfo.DisplayName = productItem.DisplayName;
				productInfo.Configuration = new ProductConfiguration();
				productInfo.Configuration.IsInstalled = true;
				productInfo.Configuration.MajorVersion = productItem.MajorVersion.ToString();
				productInfo.Configuration.MinorVersion = productItem.MinorVersion.ToString();
				productInfo.Configuration.MaintenanceVersion = productItem.MaintenanceVersion.ToString();
				productInfo.Configuration.BuildVersion = productItem.BuildVersion.ToString();
				var extensions = new List<MaintenanceExtensionConfigurationInfo>();
				foreach (var extensionItem in productItem.ProductExtensions)
				{
					var extInfo = new MaintenanceExtensionConfigurationInfo();
					extInfo.Configuration = new MaintenanceExtensionConfiguration();
					if (extensionItem.Kind != torneTec.SessionManager.Interfaces.Enums.ExtensionKind.Undefined)
					{
						extInfo.Kind = extensionItem.Kind.ToConfigurationExtensionKind();
						extInfo.DisplayName = $"{extensionItem.Kind}:{extensionItem.Version}";
						extInfo.MajorVersion = extensionItem.MajorVersion.ToString();
						extInfo.MinorVersion = extensionItem.MinorVersion.ToString();
						extInfo.MaintenanceVersion = extensionItem.MaintenanceVersion.ToString();
						extInfo.BuildVersion = extensionItem.BuildVersion.ToString();
						extInfo.PatchLevel = extensionItem.PatchLevel.ToString();
						extInfo.HotfixLevel = extensionItem.HotfixLevel.ToString();
						extInfo.Configuration.Demand = DemandType.Optional;
						extInfo.Configuration.IsInstalled = true;
						extensions.Add(extInfo);
					}
					else
					{
						SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "ProductExtension with Version " + extensionItem.Version + " is of Kind 'Undefinded'. It will not be written to the xml file.", ".ctor");
					}
				}
				productInfo.Configuration.MaintenanceExtensions.AddRange(extensions);
				if ((productItem.MajorVersion < 0) || (productItem.MinorVersion < 0) || (productItem.MaintenanceVersion < 0) || (productItem.BuildVersion < 0))
				{
					SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "Product '" + productItem.DisplayName + "' has incorrect attributes. MajorVersion, MinorVersion, MaintenanceVersion and BuildVersion must be nonnegative integers but they are not. This product will not be written to the xml file.", ".ctor");
				}
				else
				{
					products.Add(productInfo);
				}
			}
			this.Configuration.Products.AddRange(products);
		}

		public InstallationConfigurationInfo()
		{
			this._configuration = new InstallationConfiguration();
		}

		public InstallationConfiguration Configuration
		{
			get
			{
				return this._configuration;
			}
			set
			{
				this._configuration = value;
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

		[XmlAttribute(DataType = "normalizedString")]
		public string Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		[XmlAttribute()]
		public string RootPath
		{
			get
			{
				return this._rootPath;
			}
			set
			{
				this._rootPath = value;
			}
		}
		private static XmlSerializer SerializerXML
		{
			get
			{
				if ((_serializer == null))
				{
					_serializer = new XmlSerializerFactory().CreateSerializer(typeof(InstallationConfigurationInfo));
				}
				return _serializer;
			}
		}

		[XmlIgnore()]
		public bool ConfigurationSpecified
		{
			get
			{
				return !object.Equals(this._configuration, null);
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

		[XmlIgnore()]
		public bool VersionSpecified
		{
			get
			{
				return !object.Equals(this._version, null);
			}
		}

		[XmlIgnore()]
		public bool RootPathSpecified
		{
			get
			{
				return !object.Equals(this._rootPath, null);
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

		public static bool Deserialize(string input, out InstallationConfigurationInfo obj, out System.Exception exception)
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

		public static bool Deserialize(string input, out InstallationConfigurationInfo obj)
		{
			System.Exception exception = null;
			return Deserialize(input, out obj, out exception);
		}

		public static InstallationConfigurationInfo Deserialize(string input)
		{
			StringReader stringReader = null;
			try
			{
				stringReader = new StringReader(input);
				return ((InstallationConfigurationInfo)(SerializerXML.Deserialize(XmlReader.Create(stringReader))));
			}
			finally
			{
				if ((stringReader != null))
				{
					stringReader.Dispose();
				}
			}
		}

		public static InstallationConfigurationInfo Deserialize(Stream s)
		{
			return ((InstallationConfigurationInfo)(SerializerXML.Deserialize(s)));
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

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationConfigurationInfo obj, out System.Exception exception)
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

		public static bool LoadFromFileWithoutSchemaValidation(string fileName, out InstallationConfigurationInfo obj)
		{
			System.Exception exception = null;
			return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
		}

		public static InstallationConfigurationInfo LoadFromFileWithoutSchemaValidation(string fileName)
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
