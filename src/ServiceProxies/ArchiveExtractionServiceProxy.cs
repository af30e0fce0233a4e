namespace torneTec.SessionManager.ServiceProxies
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading;
    using torneTec.SessionManagerInterfaces.ServiceContracts;

    /// <summary>
    /// Proxy class of Archive Extraction service.
    /// </summary>
    internal class ArchiveExtractionServiceProxy : DuplexClientBase<IArchiveExtractionService>, IArchiveExtractionService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveExtractionServiceProxy"/> class.
        /// </summary>
        /// <param name="callbackObject">The callback object.</param>
        /// <param name="logFileName">The name of the process log file.</param>
        internal ArchiveExtractionServiceProxy(object callbackObject, string logFileName = "")
            : base(callbackObject, new NetNamedPipeBinding(), new EndpointAddress(RandomAddress))
        {
            // A failure to start the helper, or a helper that exits before it listens, is logged
            // and thrown to the caller.
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", ".ctor");
                SessionManagerLogging.WriteInfoLogEntry(String.Format("Logging for decryption will be written to file {0}.txt.", logFileName));
                string qualifiedName = this.Endpoint.Address.Uri.AbsoluteUri;
                using Process process = new Process();
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = Constants.ServiceHostExecutablePath;
                // The helper gets its base address, the exact address to host, and the log file
                // name as three space-separated arguments, so a log name with spaces splits into
                // extra arguments.
                process.StartInfo.Arguments = String.Format(Constants.ArchiveExtractionServiceAddress + " {0} {1}", qualifiedName, logFileName);
                process.Start();

                // The helper signals a named event called by the full address once it listens;
                // blocking here keeps calls from reaching the pipe before the host exists, unless
                // the helper has exited.
                using (EventWaitHandle hostListening = new EventWaitHandle(false, EventResetMode.ManualReset, qualifiedName))
                {
                    while (!hostListening.WaitOne(100))
                    {
                        if (process.HasExited)
                        {
                            throw new Exception(String.Format("The archive extraction service host exited with code {0} before it was ready.", process.ExitCode));
                        }
                    }
                }
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", ".ctor");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, ".ctor");
                throw;
            }
        }

        /// <summary>
        /// Gets a string containing the address that will be randomly assigned to service host.
        /// </summary>
        internal static string RandomAddress
        {
            get
            {
                return Constants.ArchiveExtractionServiceAddress + RandomGenerator.Next();
            }
        }

        /// <summary>
        /// Extract the .SAR files.
        /// Checks for every .SAR file: If the check sum does not match or the extracted file already exists, decrypt/ extract the file.
        /// </summary>
        /// <param name="installationRootPath">Root directory of the installation set.</param>
        /// <param name="force">If true perform full extraction in any case.</param>
        public void Extract(bool force, string installationRootPath)
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.", "Extract");
            try
            {
                // Errors from the service are logged and rethrown to the caller.
                this.Channel.Extract(force, installationRootPath);
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "Extract");
                throw;
            }

            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.", "Extract");
        }

        #region Member declarations
        /// <summary>
        /// Used to generate a random number for the address that will be assigned to the service host.
        /// </summary>
        private static readonly Random RandomGenerator = new Random();
        #endregion
    }
}
