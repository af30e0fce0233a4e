/*
 * Declares host services. COM registration and environment access come as 32-bit and 64-bit
 * interfaces with identical members, so each bitness is a separate type that can be asked for on
 * its own. A registrar binds encryption event sinks to file extensions.
 */
using Microsoft.Win32;

namespace torneTec.SessionManagerInterfaces.Services
{
    public interface IFileAssociations
    {
    }

    public interface IComRegistration
    {
        bool IsAutomationServerActive(string progId, string automationServerPath);
        void RegisterComServer(string server);
        void UnregisterProgID(string progid);
    }

    public interface IComRegistration64
    {
        bool IsAutomationServerActive(string progId, string automationServerPath);
        void RegisterComServer(string server);
        void UnregisterProgID(string progid);
    }

    public interface IEnvironmentInfo
    {
        bool Is64BitOperatingSystem { get; }
        bool Is64BitProcess { get; }
    }

    public interface IEnvironmentAccess32
    {
        string CommonProgramFiles { get; }
        string ProgramFiles { get; }
        string System { get; }
        /// <summary>
        /// RegistryKey is IDisposable, so the caller owns the returned key and should dispose it.
        /// </summary>
        RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey);
    }

    public interface IEnvironmentAccess64
    {
        string CommonProgramFiles { get; }
        string ProgramFiles { get; }
        string System { get; }
        RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey);
    }

    /// <summary>
    /// Registers the clients that are told about decrypted and removed files of one file extension.
    /// </summary>
    public interface IEncryptionHandlerRegistrar
    {
        /// <summary>
        /// One call binds one sink to one file extension; the contract does not say what a second
        /// Register for the same extension does.
        /// </summary>
        void Register(string fileExtension, IEncryptionEvents sink);
    }
}
