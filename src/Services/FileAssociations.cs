namespace torneTec.SessionManager.Services
{
    /// <summary>
    /// The file association service handed out by the server.
    /// </summary>
    internal class FileAssociations : Interfaces.Services.IFileAssociations, SessionManagerInterfaces.Services.IFileAssociations
    {
    }
}
