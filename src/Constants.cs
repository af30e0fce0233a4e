using System;
using System.IO;
using System.Runtime.InteropServices;

namespace torneTec.SessionManager
{
  /// <summary>
  /// Constants that are used in different parts of the "Session Management Solution".
  /// </summary>
  public class Constants
  {
    /// <summary>
    /// The address of the <see cref="torneTec.InstallationManager.ArchiveExtraction.IAppExtensionArchiveExtractionService"/>.
    /// </summary>
    internal const string ArchiveExtractionServiceAddress = "net.pipe://localhost/ArchiveExtractionService/";

    /// <summary>
    /// The name of the registry key where working directories of classic <i>SystemDesk</i> installations (<i>torneTec Releases</i>) are registered in the Windows registry. 
    /// If a classic single-instance <i>SystemDesk</i> installation is detected at a location registered at this place in the registry and if the installation has never been extracted to <i>Project root</i>, then <i>Session Manager</i> will extract it to a new <i>Session</i>. 
    /// The folder located at the path specified at this location in the registry is deleted if a <i>Session</i> is removed.
    /// </summary>
    internal const string ClassicInstallationInstancesRootNodeSystemDesk = "SOFTWARE\\torneTec\\SystemDesk";

    /// <summary>
    /// The name of the registry key where working directories of classic <i>SystemDesk</i> installations (<i>torneTec Releases</i>) are registered in the Windows registry. 
    /// If a classic single-instance <i>SystemDesk</i> installation is detected at a location registered at this place in the registry and if the installation has never been extracted to <i>Project root</i>, then <i>Session Manager</i> will extract it to a new <i>Session</i>. 
    /// The folder located at the path specified at this location in the registry is deleted if a <i>Session</i> is removed.
    /// </summary>
    internal const string ClassicInstallationInstancesRootNodeSystemDesk64BitNative = "SOFTWARE\\Wow6432Node\\torneTec\\SystemDesk";

    /// <summary>
    /// The name of the registry key where working directories of classic torneTec installations (<i>torneTec Releases</i>) are registered in the Windows registry.
    /// If a classic installation is detected at a location registered at this place in the registry and if the installation has never been extracted to <i>Project root</i>, then <i>Session Manager</i> will extract it to a new <i>Session</i>. 
    /// The folder located at the path specified at this location in the registry is deleted if a <i>Session</i> is removed.
    /// </summary>
    internal const string ClassicInstallationInstancesRootNode = "SOFTWARE\\torneTec\\torneTec Master Setup";

    /// <summary>
    /// The name of the registry key where working directories of classic torneTec installations (<i>torneTec Releases</i>) are registered in the Windows registry.
    /// If a classic installation is detected at a location registered at this place in the registry and if the installation has never been extracted to <i>Project root</i>, then <i>Session Manager</i> will extract it to a new <i>Session</i>. 
    /// The folder located at the path specified at this location in the registry is deleted if a <i>Session</i> is removed.
    /// </summary>
    internal const string ClassicInstallationInstancesRootNode64BitNative = "SOFTWARE\\Wow6432Node\\torneTec\\torneTec Master Setup";

    /// <summary>
    /// The Name of the registry key where a new <i>Session</i> in the <i>Session Release</i> application data root folder will be registered.
    /// </summary>
    internal const string InstallationInstancesRootNode = "SOFTWARE\\torneTec\\InstallationInformation\\InstallationInstances";
    /// <summary>
    /// The Name of the registry key where a new <i>Session</i> in the <i>Session Release</i> application data root folder will be registered.
    /// </summary>
    internal const string InstallationInstancesRootNode64BitNative = "SOFTWARE\\Wow6432Node\\torneTec\\InstallationInformation\\InstallationInstances";

    /// <summary>
    /// The Name of the registry key where license mappings for multi-instance installation sets like <i>Session Releases</i> and classic installation sites are deposited.
    /// </summary>
    internal const string LicenseMapRootNode = "SOFTWARE\\torneTec\\LicenseMap";
    /// <summary>
    /// The Name of the registry key where license mappings for multi-instance installation sets like <i>Session Releases</i> and classic installation sites are deposited.
    /// </summary>
    internal const string LicenseMapRootNode64BitNative = "SOFTWARE\\Wow6432Node\\torneTec\\LicenseMap";

    /// <summary>
    /// The name of the value holding the unique path to the installation instance.
    /// </summary>
    internal const string InstallationRootKeyName = "InstallationRoot";

    /// <summary>
    /// The name of the <i>Session</i> file (located at <see cref="RelativeInstallationSetInstanceXmlPath"/>).
    /// </summary>
    internal const string InstallationSetInstanceFileName = "InstallationSetInstance.xml";

    /// <summary>
    /// The <i>torneTec Release</i> GUID of a classic installation.
    /// </summary>
    internal const string ClassicInstallationSetGuid = "00000000-0000-0000-0000-000000000000";

    /// <summary>
    /// {0} is filled in by callers through string formatting. Activate and remove end in a colon,
    /// so callers append an argument directly after it.
    /// </summary>
    internal const string ImCommandLineActivate = "/s /f1{0} /ngactivate:";

    internal const string ImCommandLineDeactivate = "/s /f1{0} /ngsave";

    internal const string ImCommandLineDefaultSettings = "/s /f1{0} /ngdefault";

    internal const string ImCommandLineRemove = "/s /f1{0} /ngremove:";

    /// <summary>
    /// The same file name also appears at the end of ClassicLicenseFilePath.
    /// </summary>
    internal const string LicenseFileName = "license.dsp";

    /// <summary>
    /// The path to the <i>InstallationManager.exe</i> provided by any detected Session.
    /// </summary>
    public static string ExecutablePath
    {
      // Windows returns a fixed absolute path. Linux and every other platform return an empty
      // string, so callers must test for empty before starting a process.
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"c:\Program Files\Common Files\torneTec\InstallationManager\bin\InstallationManager.exe";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// The directory where <i>InstallationManager.exe</i> provided by any detected <i>Session</i> is located in.
    /// </summary>
    internal static string InstallationManagerBinDirectory
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"c:\Program Files\Common Files\torneTec\InstallationManager\bin\";
        }

        // Every platform other than Windows falls back to the Linux layout, giving
        // "/opt/tornetec/common/installationmanager/bin/".
        return LinuxInstallationRootPath + "common/installationmanager/bin/";
      }
    }

    internal static string LoggerDirectory
    {
      // Log files are written next to the installation manager binaries.
      get { return InstallationManagerBinDirectory; }
    }

    internal static string LoggerClassName
    {
      // The logger type is chosen by this class name.
      get { return "NLogLogger"; }
    }

    internal static string MatlabRuntimeConfigFolder
    {
      get { return Path.Combine(InstallationManagerBinDirectory, "MatlabConfig"); }
    }

    internal static string MatlabRuntimeConfigFileName
    {
      get { return "dotnetcli_netcore.runtimeconfig.json"; }
    }

    internal static string MatlabDotNetEnvFileName
    {
      get { return "dotnetenv.txt"; }
    }

    /// <summary>
    /// Versions are kept as strings, so callers must parse them before comparing. Comparing the
    /// strings directly would put "25.1" below "9.13".
    /// </summary>
    internal static string LowestMatlabVersionWithDotNetEnv
    {
      get { return "9.13"; }
    }

    internal static string LowestMatlabVersionWithExtendedDotNetEnv
    {
      get { return "25.1"; }
    }

    internal static string SupportManagerPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return Path.Combine(SupportManagerDirectory, "SupportManager.dll");
        }
        // The file name differs by platform. On Windows the diagnostics assembly is
        // SupportManager.dll.
        return Path.Combine(SupportManagerDirectory, "InstallationManager.Diagnostics.dll");
      }
    }

    internal static string SupportManagerDirectory
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return InstallationManagerBinDirectory;
        }
        // Gives the same value as InstallationManagerBinDirectory on platforms other than Windows.
        return LinuxInstallationRootPath + "common/installationmanager/bin/";
      }
    }

    internal static string SupportManagerDiagnosticsClassName
    {
      get { return "SupportManager"; }
    }

    internal static string ServiceHostExecutablePath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"c:\Program Files\Common Files\torneTec\InstallationManager\bin\InstallationManager.ServiceHost.exe";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string DecryptionApiPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"c:\Program Files\Common Files\torneTec\InstallationManager\bin\torneTec.InstallationSetArchive.dll";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string RelativeInstallationSetInstanceXmlPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // Relative to an installation root. Windows and Linux differ in separators and in the
          // case of the folder names, and the Linux file system is case sensitive.
          return @"InstallationSet\Info\InstallationSetInstance.xml";
        }
        return "installationset/info/InstallationSetInstance.xml";
      }
    }

    internal static string RelativeMatlabIntegrationPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"InstallationSet\Info\MLInt";
        }
        return "installationset/info/mlint";
      }
    }

    internal static string RelativeAppExtensionSetXmlPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"InstallationSet\Info\AppExtensionSet.xml";
        }
        return "installationset/info/AppExtensionSet.xml";
      }
    }

    internal static string RelativeInstallationSetPluginPath
    {
      get { return Path.Combine(RelativeInstallationSetPluginDir, "SessionManagerPlugin.dll"); }
    }

    /// <summary>
    /// Unlike the other relative paths, this one starts with a separator, so it must be joined to a
    /// root by string concatenation. Path.Combine would discard the root because the second part is
    /// rooted.
    /// </summary>
    internal static string RelativeInstallationSetPluginDir
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // Because of the leading separator, Path.Combine in RelativeInstallationSetPluginPath
          // keeps the leading separator on the result.
          return @"\InstallationSet\SessionManagerPlugins";
        }
        return @"/installationset/sessionmanagerplugins";
      }
    }

    internal static string ClassicInstallationManagerPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // Built under Common Program Files (x86). Empty on Linux and on every other platform.
          return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + @"\torneTec\InstallationManager\bin\IM.exe";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string ClassicInstallationManagerIssPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // The quotes are part of the value, so the path can be passed as one command-line
          // argument even when it contains spaces.
          return "\"" + Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + @"\torneTec\InstallationManager\bin\im.iss""";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string ClassicMatlabIntegrationPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // These classic paths start with a separator and are meant to be appended to a root by
          // concatenation. They are empty on every platform other than Windows.
          return @"\MATLAB\Local";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string RtiMatlabIntegrationPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"\MATLAB\RTI\Config";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string ClassicLicenseFilePath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return @"\Config\license.dsp";
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          // not supported right now
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string CustomInstallationsFile 
    {
      get { return Path.Combine(CustomInstallationsFolder, "CustomInstallationSets.xml"); }
    }

    internal static string CustomInstallationsFolder
    {
        // Ends with a separator on both platforms. CustomInstallationsFile combines this folder
        // with the file name.
        get
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\torneTec\CustomInstallationSets\";
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/tornetec/custominstallationsets/";
        }
    }

    internal static string CustomLicenseMapFile
    {
        get { return Path.Combine(CustomLicenseMapFolder, "CustomLicenseMap.xml"); }
    }

    internal static string CustomLicenseMapFolder
    {
        get
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Empty on every platform other than Windows, so CustomLicenseMapFile then becomes
                // the bare file name, relative to the working directory.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\torneTec\CustomLicenseMap\";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return string.Empty;
            }
            return string.Empty;
        }
    }

    internal static string MatlabCompatibilityOverridesFileName
    {
      get { return "MatlabCompatibilityOverrides.xml"; }
    }

    internal static string MatlabCompatibilityOverridesFolderName
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return "InstallationManager";
        }
        return "installationmanager";
      }
    }

    internal static string ProgramDataTornetecFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // Under Common Application Data on Windows, and fixed under /opt on other platforms. All
          // ProgramData folders below are built from this one.
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec");
        }
        return "/opt/tornetec/share";
      }
    }

    internal static string ProgramDataTornetecMatlabIntegrationFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return Path.Combine(ProgramDataTornetecFolder, "MatlabIntegration");
        }
        return Path.Combine(ProgramDataTornetecFolder, "matlabintegration");
      }
    }

    internal static string ProgramDataTornetecInstallationManagerFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return Path.Combine(ProgramDataTornetecFolder, "InstallationManager");
        }
        return Path.Combine(ProgramDataTornetecFolder, "installationmanager");
      }
    }

    internal static string ProgramDataTornetecInstallationManagerDataFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return Path.Combine(ProgramDataTornetecInstallationManagerFolder, "Data");
        }
        return Path.Combine(ProgramDataTornetecInstallationManagerFolder, "data");
      }
    }

    internal static string ProgramDataTornetecInstallationManagerBinFolder
    {
      // The folder name "bin" is lowercase on every platform.
      get { return Path.Combine(ProgramDataTornetecInstallationManagerFolder, "bin"); }
    }

    internal static string ProgramDataTornetecInstallationManagerCustomInstallationSetsFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          // This folder sits directly under the torneTec folder, not under the InstallationManager
          // folder. It is empty on every platform other than Windows.
          return Path.Combine(ProgramDataTornetecFolder, "CustomInstallationSets");
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          return string.Empty;
        }
        return string.Empty;
      }
    }

    internal static string ProgramDataTornetecInstallationManagerConfigFolder
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
          return Path.Combine(ProgramDataTornetecInstallationManagerFolder, "Config");
        }
        return Path.Combine(ProgramDataTornetecInstallationManagerFolder, "config");
      }
    }

    /// <summary>
    /// Returns "/opt/tornetec/" on every platform. The trailing slash lets callers append relative
    /// parts directly.
    /// </summary>
    internal static string LinuxInstallationRootPath
    {
      get
      {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
          return "/opt/tornetec/";
        }

        return "/opt/tornetec/";
      }
    }
  }
}
