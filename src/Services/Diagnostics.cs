namespace torneTec.SessionManager.Services
{
    /// <summary>
    /// The diagnostics service handed out by the server; it works on the server that created it.
    /// </summary>
    internal class Diagnostics : Interfaces.Services.IDiagnostics
    {
        internal Diagnostics(InstallationSetServer server)
        {
            this.Server = server;
        }

        internal InstallationSetServer Server { get; }
    }
}
