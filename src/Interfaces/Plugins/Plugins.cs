/*
 * Declares the plugin contracts. An installation set receives the session manager and hands out
 * products by unique name, and a product reports whether it runs and gives its startup info.
 * Separate interfaces cover activation, dynamic activation checks, factory reset and a
 * MATLAB-dependent configuration folder.
 */
using System.Collections.Generic;

namespace torneTec.SessionManager.Interfaces.Plugins
{
    /// <summary>
    /// Implemented by the SessionManagerPlugin type of an installation set's plugin assembly.
    /// </summary>
    public interface IInstallationSet
    {
        void InitPlugin(ISessionManager sessionManager);
        IProduct GetProduct(string uniqueProductName);
    }

    public interface IProduct
    {
        bool IsRunning { get; }
        /// <summary>
        /// Despite its name this is a startup info object, not a bool.
        /// </summary>
        IProductStartupInfo CanStart { get; }
    }

    public interface IMatlabDependentProduct
    {
        string GetProductConfigurationFolder();
    }

    public interface IActivate
    {
        bool IsActive { get; }
        IEnumerable<string> FileAssociations { get; }
        bool StartMenuEntry { get; }
        IEnumerable<string> DefaultAutomationServer { get; }
        bool CanUserDeactivate { get; }
        void Activate();
        void Deactivate();
    }

    public interface IActivateDynamic
    {
        bool CanActivate();
        bool CanDeactivate();
    }

    public interface IRestoreToFactorySettings
    {
        void Reset();
    }
}
