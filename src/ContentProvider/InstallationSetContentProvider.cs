/*
 * Fills an InstallationSet from its InstallationSetInstance XML file. A public FillInstallationSet
 * overload stores the target set in instance properties; the GUID overload also stores the
 * expected GUID and a flag to compare against it. The private FillInstallationSet then validates
 * the file, reads attributes, products and extensions, and passes the same set to
 * AssembleAppExtensionInformation and, on Windows only, to AssembleMatlabIntegrationInformation.
 * Because the steps share state through these properties rather than parameters, a public overload
 * must run first, and concurrent calls on one instance would overwrite each other's state.
 */
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.InternalInterfaces;
using torneTec.SessionManager.Services;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace torneTec.SessionManager.ContentProvider
{
  internal partial class InstallationSetContentProvider : InstallationSetContentProviderBase, IInstallationSetContentProvider
  {
    /// <summary>
    /// Runs once before first use and loads both schema texts from embedded resources; the
    /// getter-only static properties can be assigned only here.
    /// </summary>
    static InstallationSetContentProvider()
    {
	  Schema = Properties.Resources.InstallationSetInstance;
      SchemaOld = Properties.Resources.InstallationSetInstance_old;
    }
    
    /// <summary>
    /// Target of the current fill; it stays null until a public overload assigns it, and
    /// InstallationSetXmlPath dereferences it.
    /// </summary>
    private InstallationSet InstallationSet { get; set; }

    /// <summary>
    /// Only the GUID overload assigns this. The other overload leaves any earlier value in place
    /// but clears EvaluateRegistry, so that value is ignored.
    /// </summary>
    private Guid GuidFromRegistry { get; set; }

    private bool EvaluateRegistry { get; set; }

    /// <summary>
    /// Recomputed on every access from the current RootDirectory, so it follows changes to
    /// InstallationSet.
    /// </summary>
    protected string InstallationSetXmlPath
    {
      get
      {
        return GetInstallationSetXmlPath(InstallationSet.RootDirectory);
      }
    }

    private static string Schema { get; }
    private static string SchemaOld { get; }

    private void FillInstallationSet()
    {
      // Validation comes first and throws on an invalid or missing file before
      // ReadInstallationSetXmlInformation writes any value into the set.
      ValidateInstallationSetInformationFile();
      ReadInstallationSetXmlInformation();
      AssembleAppExtensionInformation(InstallationSet);
      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        AssembleMatlabIntegrationInformation(InstallationSet);
      }
    }

    /// <summary>
    /// The file passes if it matches either schema: the current one is tried first and the old one
    /// only after it fails. A SessionManagerException is thrown only when both fail, and it carries
    /// both validators' error texts; a missing file also throws.
    /// </summary>
    private void ValidateInstallationSetInformationFile()
    {
      if (File.Exists(InstallationSetXmlPath))
      {
        string installationSetInstanceFile;

        using (StreamReader sr = File.OpenText(InstallationSetXmlPath))
        {
          installationSetInstanceFile = sr.ReadToEnd();
        }

        XMLValidator validator = new XMLValidator(installationSetInstanceFile, Schema);

        if (validator.HasErrors)
        {
          SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.ContentProvider.InstallationSetContentProvider.ValidateInstallationSetInformationFile: The xml file is not valid for the schema InstallationSetInstance.xsd. Result of the validator: '" + validator.GetErrorText(InstallationSetXmlPath) + "'.");
          SessionManagerLogging.WriteInfoLogEntry("The xml file will now be checked against the schema InstallationSetInstance_old.xsd.");

          XMLValidator validatorOld = new XMLValidator(installationSetInstanceFile, SchemaOld);
          if (validatorOld.HasErrors)
          {
            SessionManagerLogging.WriteErrorLogEntry("The xml file is invalid for the schema InstallationSetInstance_old.xsd and for the schema InstallationSetInstance.xsd. Exception will be thrown. " + validatorOld.GetErrorText(InstallationSetXmlPath));
            throw new SessionManagerException("Output for schema InstallationSetInstance.xsd: " + validator.GetErrorText(InstallationSetXmlPath) + ", Output for schema InstallationSetInstance_old.xsd: " + validatorOld.GetErrorText(InstallationSetXmlPath));            
          }

          SessionManagerLogging.WriteInfoLogEntry("Method torneTec.SessionManager.ContentProvider.InstallationSetContentProvider.ValidateInstallationSetInformationFile: The xml file will is valid for the schema InstallationSetInstance_old.xsd and will be accepted.");

        }
      }
      else
      {
        SessionManagerLogging.WriteErrorLogEntry("Error at method torneTec.SessionManager.ContentProvider.InstallationSetContentProvider.ValidateInstallationSetInformationFile. File does not exist. Exception will be thrown. " + InstallationSetXmlPath);
        throw new SessionManagerException("The file " + InstallationSetXmlPath + " does not exist.");
      }
    }

    /// <summary>
    /// Used for extensions nested under ProductExtensions. The six required version attributes go
    /// through int.Parse, which throws on a missing attribute or non-numeric text; nothing here
    /// catches that, so it aborts the whole fill. SubBuildVersion and ServicePackLevel default to
    /// 0.
    /// </summary>
    private void FillProductExtension(ProductExtension extension, XElement extensionRootNode)
    {
      FillExtension(extension, extensionRootNode);
      extension.MajorVersion = int.Parse(extensionRootNode.Attribute("MajorVersion").Value);
      extension.MinorVersion = int.Parse(extensionRootNode.Attribute("MinorVersion").Value);
      extension.MaintenanceVersion = int.Parse(extensionRootNode.Attribute("MaintenanceVersion").Value);
      extension.BuildVersion = int.Parse(extensionRootNode.Attribute("BuildVersion").Value);
      extension.PatchLevel = int.Parse(extensionRootNode.Attribute("PatchLevel").Value);
      extension.HotfixLevel = int.Parse(extensionRootNode.Attribute("HotfixLevel").Value);
      extension.SubBuildVersion = extensionRootNode.OptionalIntAttribute("SubBuildVersion", 0);
      extension.ServicePackLevel = extensionRootNode.OptionalIntAttribute("ServicePackLevel", 0);
    }

    /// <summary>
    /// Used for ProductExtension elements placed directly under Product, whose numeric attributes
    /// are not read. The six version fields are set to -1, while SubBuildVersion and
    /// ServicePackLevel are left as they were.
    /// </summary>
    private void FillProductExtensionOld(ProductExtension extension, XElement extensionRootNode)
    {
      FillExtension(extension, extensionRootNode);
      extension.MajorVersion = -1;
      extension.MinorVersion = -1;
      extension.MaintenanceVersion = -1;
      extension.BuildVersion = -1;
      extension.PatchLevel = -1;
      extension.HotfixLevel = -1;
    }

    /// <summary>
    /// Shared by installation-set extensions and both product-extension forms. Enum.Parse here is
    /// case-sensitive, so a Kind that is not an exact ExtensionKind name or a number throws
    /// ArgumentException.
    /// </summary>
    private void FillExtension(Extension extension, XElement extensionRootNode)
    {
      extension.Date = extensionRootNode.Attribute("Date").Value;
      extension.User = extensionRootNode.Attribute("User").Value;
      extension.IssueId = extensionRootNode.Attribute("IssueId").Value;
      extension.Kind = (ExtensionKind)Enum.Parse(typeof(ExtensionKind), extensionRootNode.Attribute("Kind").Value);
      extension.Version = extensionRootNode.Attribute("Version").Value;
    }
    
    /// <summary>
    /// Each attribute is optional, and a missing one leaves its property unchanged. The source path
    /// is relative to the installation root, and the target is
    /// ProgramDataTornetecFolder/GUID/relative path, so InstallationSet.Guid must already be read.
    /// RequiredToStart uses bool.Parse, which accepts "true" or "false" in any case and throws
    /// otherwise.
    /// </summary>
    private void FillEncryptedArchive(EncryptedArchive archive, XElement encryptedArchiveElement)
    {
      XAttribute relativeSourcePath = encryptedArchiveElement.Attribute("RelativeSourcePath");
      if (relativeSourcePath != null)
      {
        archive.SourcePath = Path.Combine(InstallationSet.RootDirectory, relativeSourcePath.Value);
      }
      XAttribute relativeTargetPath = encryptedArchiveElement.Attribute("RelativeTargetPath");
      if (relativeTargetPath != null)
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          archive.TargetFolderPath = Path.Combine(Constants.ProgramDataTornetecFolder, InstallationSet.Guid, relativeTargetPath.Value);
        }
        else
        {
          // Outside Windows the GUID folder segment is lowercased; on Windows it is used exactly
          // as written in the XML.
          archive.TargetFolderPath = Path.Combine(Constants.ProgramDataTornetecFolder, InstallationSet.Guid.ToLower(), relativeTargetPath.Value);
        }
      }
      XAttribute requiredToStart = encryptedArchiveElement.Attribute("RequiredToStart");
      if (requiredToStart != null)
      {
        archive.RequiredToStart = bool.Parse(requiredToStart.Value);
      }
    }

    protected virtual void ReadInstallationSetXmlInformation()
    {
      XElement tornetecInstallInstance = XElement.Load(InstallationSetXmlPath);

      // The GUID is read first because the registry comparison below and the encrypted-archive
      // target paths need it.
      InstallationSet.Guid = tornetecInstallInstance.Attribute("GUID").Value;
      
      if (EvaluateRegistry)
      {
        // new Guid throws FormatException when the XML value is not a GUID. The comparison is by
        // value, so the case of the text does not matter.
        if (new Guid(InstallationSet.Guid) != GuidFromRegistry)
        {
          string errorText = "GUIDs in InstallationSetInstance.xml and registry are not the same for Installation Set Root " + InstallationSet.RootDirectory;
          SessionManagerLogging.WriteErrorLogEntry("Error at method torneTec.SessionManager.ContentProvider.InstallationSetContentProvider.ReadInstallationSetXmlInformation. Exception will be thrown. " + errorText);
          throw new SessionManagerException(errorText);
        }
      }

      // Paths are compared after ToLower only, so a trailing separator or another spelling of the
      // same directory still counts as a mismatch and aborts the fill.
      if (InstallationSet.RootDirectory.ToLower() != tornetecInstallInstance.Attribute("InstallationSetPath").Value.ToLower())
      {
        string errorText = "Root directories in InstallationSet instance and InstallationSetInstance.xml are not the same '" + InstallationSet.RootDirectory + "' (InstallationSet instance) and '" + tornetecInstallInstance.Attribute("InstallationSetPath").Value + "' (XML file)";
        SessionManagerLogging.WriteErrorLogEntry("Error at method torneTec.SessionManager.ContentProvider.InstallationSetContentProvider.ReadInstallationSetXmlInformation. Exception will be thrown. " + errorText);
        throw new SessionManagerException(errorText);
      }

      InstallationSet.DisplayName = tornetecInstallInstance.Attribute("DisplayName").Value;
      InstallationSet.Description = tornetecInstallInstance.Attribute("Description").Value;
      InstallationSet.Release = tornetecInstallInstance.Attribute("Release").Value;
      // The set's kind comes from the UniqueName attribute, parsed case-sensitively into
      // InstallationSetKind; a name that does not match throws.
      InstallationSet.Type = (InstallationSetKind)Enum.Parse(typeof(InstallationSetKind), tornetecInstallInstance.Attribute("UniqueName").Value);
      InstallationSet.Release = tornetecInstallInstance.Attribute("Release").Value;
      InstallationSet.Date = tornetecInstallInstance.Attribute("Date").Value;
      InstallationSet.User = tornetecInstallInstance.Attribute("User").Value;
      InstallationSet.OperatingSystem = tornetecInstallInstance.Attribute("OperatingSystem").Value;
      InstallationSet.Version = tornetecInstallInstance.Attribute("Version").Value;

      InstallationSet.SetupBuildNumber = tornetecInstallInstance.OptionalAttribute("SetupBuildNumber");
      // Missing numeric attributes default to 0 for the set, unlike the product versions below,
      // which default to -1.
      InstallationSet.MajorVersion = tornetecInstallInstance.OptionalIntAttribute("MajorVersion",0);
      InstallationSet.MinorVersion = tornetecInstallInstance.OptionalIntAttribute("MinorVersion", 0);
      InstallationSet.MaintenanceVersion = tornetecInstallInstance.OptionalIntAttribute("MaintenanceVersion", 0);
      InstallationSet.BuildVersion = tornetecInstallInstance.OptionalIntAttribute("BuildVersion", 0);
      string tempPlatform = tornetecInstallInstance.OptionalAttribute("Platform"); 
      // Only the exact text "64Bit" selects 64-bit; a missing attribute or any other value gives
      // 32-bit.
      InstallationSet.PlatformType = (tempPlatform == "64Bit") ? PlatformType.Platform64 : PlatformType.Platform32; 
      string tempIsPreRelease = tornetecInstallInstance.OptionalAttribute("PreRelease");
      // An absent or empty PreRelease means false; any other text must be accepted by bool.Parse,
      // or the fill fails.
      if(string.IsNullOrEmpty(tempIsPreRelease))
      {
        InstallationSet.IsPreRelease = false;
      }
      else
      {
        InstallationSet.IsPreRelease = bool.Parse(tempIsPreRelease);
      }
      // Both admin flags default to true, and only an explicit "false" turns them off.
      InstallationSet.ActivationRequiresAdmin = tornetecInstallInstance.OptionalAttribute("ActivationRequiresAdmin") != "false";
      InstallationSet.RestoreRequiresAdmin = tornetecInstallInstance.OptionalAttribute("RestoreRequiresAdmin") != "false";

      foreach (var extensionElement in tornetecInstallInstance.Elements("InstallationSetExtension"))
      {
        var extension = InstallationSet.AddExtension();
        FillExtension(extension, extensionElement);
      }

      foreach (XElement productElement in tornetecInstallInstance.Elements("Product"))
      {
        // A product is skipped only when IsInstalled is exactly "false"; a missing attribute means
        // installed.
        if (productElement.OptionalAttribute("IsInstalled") != "false")
        {
          Product product = InstallationSet.AddProduct();
          product.DisplayName = productElement.Attribute("DisplayName").Value;
          product.UniqueName = productElement.Attribute("UniqueName").Value;
          // An RCP set that contains the product AUD_DOORSConnectAndSync is reclassified as
          // RCP_with_DOORS. Once changed, the type no longer equals RCP, so this happens at most
          // once.
          if ((InstallationSet.Type == InstallationSetKind.RCP) && (product.UniqueName == "AUD_DOORSConnectAndSync"))
          {
            InstallationSet.Type = InstallationSetKind.RCP_with_DOORS;
          }
          product.Version = productElement.Attribute("Version").Value;
          product.Description = productElement.Attribute("Description").Value;
          // On Windows the relative path is appended with a backslash by plain concatenation.
          // Elsewhere Path.Combine is used, which would discard the root if RelativePath were
          // absolute.
          if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
          {
            product.RootDirectory = InstallationSet.RootDirectory + "\\" + productElement.Attribute("RelativePath").Value;
          }
          else
          {
            product.RootDirectory = Path.Combine(InstallationSet.RootDirectory, productElement.Attribute("RelativePath").Value);
          }
          product.Date = productElement.Attribute("Date").Value;
          product.User = productElement.Attribute("User").Value;
          product.MajorVersion = productElement.OptionalIntAttribute("MajorVersion", -1);
          product.MinorVersion = productElement.OptionalIntAttribute("MinorVersion", -1);
          product.MaintenanceVersion = productElement.OptionalIntAttribute("MaintenanceVersion", -1);
          product.BuildVersion = productElement.OptionalIntAttribute("BuildVersion", -1);
          // Missing product version parts default to -1 and are logged as an error, but the
          // product is still kept.
          if (product.MajorVersion < 0 || product.MinorVersion < 0 || product.MaintenanceVersion < 0 || product.BuildVersion < 0)
          {
            SessionManagerLogging.WriteErrorLogEntry(GetType(), "InstallationSetInstance.xml file for installation '" + InstallationSet.DisplayName + "' has incorrect attributes for product with UniqueName='" + product.UniqueName + "'. The attributes MajorVersion, MinorVersion, MaintenanceVersion and BuildVersion must be nonnegative integers but they are not.", "ReadInstallationSetXmlInformation");
          }
          product.Tag = productElement.OptionalAttribute("Tag");
          product.Hidden = productElement.OptionalAttribute("Hidden") == "true";

          // Both layouts are read and can coexist, all added to the same product: direct
          // ProductExtension children get -1 versions, and those under ProductExtensions get
          // parsed versions.
          foreach (var extensionElement in productElement.Elements("ProductExtension"))
          {
            var extension = product.AddExtension();
            FillProductExtensionOld(extension, extensionElement);
          }

          XElement extensionsElement = productElement.Element("ProductExtensions");
          if (extensionsElement != null)
          {
            foreach (var extensionElement in extensionsElement.Elements("ProductExtension"))
            {
              var extension = product.AddExtension();
              FillProductExtension(extension, extensionElement);
            }
          }

          XElement encryptedArchives = productElement.Element("EncryptedArchives");
          if (encryptedArchives != null)
          {
            foreach (var archiveElement in encryptedArchives.Elements("EncryptedArchive"))
            {
              var archive = product.AddEncryptedArchive();
              FillEncryptedArchive(archive, archiveElement);
            }
          }
        }
      }

      // Matlab data in the instance file is read only on Windows, matching the Windows-only Matlab
      // step in the private FillInstallationSet.
      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        GetMatlabInfoFromInstallationSetInstance(tornetecInstallInstance, InstallationSet);
      }
    }

    /// <summary>
    /// Static so callers can locate the instance file for a root directory without a provider or an
    /// InstallationSet.
    /// </summary>
    internal static string GetInstallationSetXmlPath(string installationRootPath) => Path.Combine(installationRootPath, Constants.RelativeInstallationSetInstanceXmlPath);



    /// <summary>
    /// A null installationSet fails at the first log call. A malformed guid throws FormatException
    /// before any property is assigned, so the provider's previous target stays in place.
    /// </summary>
    public void FillInstallationSet(InstallationSet installationSet, string guid)
    {
      SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start. RootDirectory: " + installationSet.RootDirectory + " GUID: " + guid, nameof(FillInstallationSet));
      GuidFromRegistry = new Guid(guid);
      InstallationSet = installationSet;
      EvaluateRegistry = true;
      FillInstallationSet();
      SessionManagerLogging.WriteInfoLogEntry(GetType(), "End. RootDirectory: " + installationSet.RootDirectory + " GUID: " + guid, nameof(FillInstallationSet));
    }

    /// <summary>
    /// Skips the registry GUID comparison; the GUID is still read from the XML and used for archive
    /// paths.
    /// </summary>
    public void FillInstallationSet(InstallationSet installationSet)
    {
      SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start. RootDirectory: " + installationSet.RootDirectory, nameof(FillInstallationSet));
      InstallationSet = installationSet;
      EvaluateRegistry = false;
      FillInstallationSet();
      SessionManagerLogging.WriteInfoLogEntry(GetType(), "End. RootDirectory: " + installationSet.RootDirectory, nameof(FillInstallationSet));
    }
  }
}
