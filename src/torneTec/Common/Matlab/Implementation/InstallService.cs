namespace torneTec.Common.Matlab.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text.RegularExpressions;

    using torneTec.Common.Matlab.Properties;
    using torneTec.Common.Matlab.Utils;

    using torneTec.SessionManager;
    using torneTec.SessionManager.Services;

    /// <summary>
    /// InstallService implementation
    /// </summary>
    class InstallService : IInstallService
    {
        /// <summary>
        /// Destination MATLAB path
        /// </summary>
        private readonly string path;

        /// <summary>
        /// MATLAB Simulink version string (short)
        /// </summary>
        private string simulinkVersionShort;

        /// <summary>
        /// MATLAB Simulink version string (normal)
        /// </summary>
        private string simulinkVersionNormal;

        /// <summary>
        /// MATLAB Simulink version string (long)
        /// </summary>
        private string simulinkVersionLong;

        /// <summary>
        /// MATLAB version string (short)
        /// </summary>
        private string matlabVersionShort;

        /// <summary>
        /// MATLAB version string (normal)
        /// </summary>
        private string matlabVersionNormal;

        /// <summary>
        /// MATLAB version string (long)
        /// </summary>
        private string matlabVersionLong;

        /// <summary>
        /// Stateflow version string (short)
        /// </summary>
        private string stateflowVersionShort;

        /// <summary>
        /// Stateflow version string (normal)
        /// </summary>
        private string stateflowVersionNormal;

        /// <summary>
        /// Stateflow version string (long)
        /// </summary>
        private string stateflowVersionLong;

        /// <summary>
        /// MATLAB release display string, e. g. (R2015b)
        /// </summary>
        private string matlabRelease;

        /// <summary>
        /// RTW version string (short)
        /// </summary>
        private string realTimeWorkshopVersionShort;

        /// <summary>
        /// collects reason of last error
        /// </summary>
        private string lastErrorMessage = string.Empty;

        /// <summary>
        /// RTW version string (normal)
        /// </summary>
        private string realTimeWorkshopVersionNormal;

        /// <summary>
        /// RTW version string (long)
        /// </summary>
        private string realTimeWorkshopVersionLong;

        /// <summary>
        /// Path part to matlabrc.m
        /// </summary>
        private static readonly string ConstMatlabRcSubpath = @"toolbox\local\matlabrc.m";

        /// <summary>
        /// Path part to simulink contents.m
        /// </summary>
        private static readonly string ConstSimulinkContentsSubpath = @"toolbox\simulink\simulink\contents.m";

        /// <summary>
        /// Path part to MATLAB contents.m
        /// </summary>
        private static readonly string ConstMatlabContentsSubpath = @"toolbox\matlab\general\contents.m";

        /// <summary>
        /// Path part to Stateflow contents.m
        /// </summary>
        private static readonly string ConstStateflowContentsSubpath = @"toolbox\stateflow\stateflow\contents.m";

        /// <summary>
        /// Path part to both matlab.exe files
        /// </summary>
        private static readonly string ConstMatlabexeSubpath = @"bin\matlab.exe";

        /// <summary>
        /// Path part to win32 matlab.exe file
        /// </summary>
        private static readonly string ConstMatlab32ExeSubpath = @"bin\win32\matlab.exe";

        /// <summary>
        /// Path part to win64 matlab.exe file
        /// </summary>
        private static readonly string ConstMatlab64ExeSubpath = @"bin\win64\matlab.exe";

        /// <summary>
        /// Path part to the bin directory
        /// </summary>
        private static readonly string ConstMatlabBinSubpath = @"bin";

        /// <summary>
        /// Path part to the win32 bin directory
        /// </summary>
        private static readonly string ConstMatlab32BinSubpath = @"bin\win32";

        /// <summary>
        /// Path part to the win64 bin directory
        /// </summary>
        private static readonly string ConstMatlab64BinSubpath = @"bin\win64";

        /// <summary>
        /// Path part to dspacerc-file
        /// </summary>
        private static readonly string ConstTornetecRcSubpath = @"toolbox\local\dspacerc.m";

        /// <summary>
        /// Path part to dspacerc-directory
        /// </summary>
        private static readonly string ConstTornetecRcDirectory = @"toolbox\local";

        /// <summary>
        /// Path part to pathdef-file
        /// </summary>
        private static readonly string ConstPathdefsSubpath = @"toolbox\local\pathdef.m";

        /// <summary>
        /// Path part to RTW contents.m
        /// </summary>
        private static readonly string ConstRtwContentsSubpath = @"toolbox\rtw\rtw\contents.m";

        /// <summary>
        /// Path part to coder contents.m
        /// </summary>
        private static readonly string[] ConstCoderContentsSubpaths = new[]
                            {
                                @"toolbox\coder\simulinkcoder\Contents.m", 
                                @"toolbox\simulinkcoder\Contents.m"
                            };
        /// <summary>
        /// Path part to dspacerc-source-file
        /// </summary>
        private static readonly string ConstTornetecRcSource = @"torneTec\MATLAB Integration Base\Integration Files\dspacerc.m";

        /// <summary>
        /// Content to be written into matlabrc.m
        /// </summary>
        private static readonly string ConstTornetecRc = @"dspacerc";

        /// <summary>
        /// Line denoting the beginning of the torneTec part in matlabrc.m
        /// </summary>
        private static readonly string TornetecRcBeginLine = Resources.InstallServiceDspacercBegin;

        /// <summary>
        /// Line denoting the end of the torneTec part in matlabrc.m
        /// </summary>
        private static readonly string TornetecRcEndLine = Resources.InstallServiceDspacercEnd;

        /// <summary>
        /// Code to be written into matlabrc.m for parallel execution due to MATLAB R2016b
        /// </summary>
        private static readonly string TornetecRcRehashCodeLines = Resources.InstallServiceDspacercRehashCode;

        /// <summary>
        /// bool member for caching the result from init call
        /// </summary>
        private bool matlabInstallationValid;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallService"/> class.
        /// </summary>
        /// <param name="path">Path to a MATLAB installation</param>
        internal InstallService(string path)
        {
            this.path = path;
            try
            {
                InitVerifyMatlabInstallation();
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex);
                // A message already set during verification is kept, because it is more specific
                // than the exception text.
                if (this.lastErrorMessage.Length == 0)
                {
                    // Prevent overwriting the error message inside InitVerifyMatlabInstallation()
                    this.lastErrorMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Checks if the base directory paths point to a valid MATLAB installation folder.
        /// 
        /// Internal flag is stored which makes sure the same check isn't performed twice.
        /// </summary>
        private void InitVerifyMatlabInstallation()
        {
            var matlabRcFilePath = MatlabRcPath;

            var exeFilePath32Bit = Path.Combine(this.path, ConstMatlab32ExeSubpath);
            var exeFilePath64Bit = Path.Combine(this.path, ConstMatlab64ExeSubpath);
            var exeFilePath = Path.Combine(this.path, ConstMatlabexeSubpath);

            var matlabRcFileInfo = new FileInfo(matlabRcFilePath);
            var exe32FileInfo = new FileInfo(exeFilePath32Bit);
            var exe64FileInfo = new FileInfo(exeFilePath64Bit);
            var exeFileInfo = new FileInfo(exeFilePath);
            // An installation needs matlabrc.m plus at least one of the three matlab.exe
            // locations; only then are the contents files read.
            if (matlabRcFileInfo.Exists && (exe32FileInfo.Exists || exe64FileInfo.Exists || exeFileInfo.Exists))
            {
                try
                {
                    // The result is discarded here, and the call only logs an inconsistent bin
                    // layout early.
                    this.IsMatlab64BitNative();
                    this.matlabInstallationValid = this.ReadVersionStrings();
                }
                catch (InstallServiceException exception)
                {
                    this.matlabInstallationValid = false;
                    lastErrorMessage = exception.Message;
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, string.Format("Value of matlabInstallationValid is now '{0}'", matlabInstallationValid), exception);
                }
            }
            else
            {
                this.matlabInstallationValid = false;
                if (!matlabRcFileInfo.Exists)
                {
                    lastErrorMessage = string.Format(Resources.ErrorMissingFile, matlabRcFilePath);
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), string.Format("The file {0} does not exist. Value of matlabInstallationValid is now '{1}'.", matlabRcFileInfo.FullName, matlabInstallationValid));
                }
                else
                {
                    lastErrorMessage = string.Format(Resources.ErrorMatlabExeNotFound, path);
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), string.Format("None of the files {0} and {1} and {2} exists. Value of matlabInstallationValid is now '{3}'.", exe32FileInfo.FullName, exe64FileInfo.FullName, exeFileInfo.FullName, matlabInstallationValid));
                }
            }
        }

        #region IInstallService Members

        /// <summary>Indicates whether torneTec hooking for this MATLAB installation is installed (when true) or actually can be installed (when false).</summary>
        /// <returns><see langword="true"/> if torneTec hooking is installed or can be installed</returns>
        bool IInstallService.VerifyMatlabInstallation()
        {
            return matlabInstallationValid;
        }

        string IInstallService.InvalidMatlabInstallationReason { get { return lastErrorMessage; } }

        /// <summary>
        /// Gets the Simulink version string (short).
        /// </summary>
        string IInstallService.SimulinkVersionShort
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return simulinkVersionShort;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Simulink version string (normal).
        /// </summary>
        string IInstallService.SimulinkVersionNormal
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return simulinkVersionNormal;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Simulink version string (long).
        /// </summary>
        string IInstallService.SimulinkVersionLong
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return simulinkVersionLong;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the MATLAB version string (short).
        /// </summary>
        string IInstallService.MatlabVersionShort
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return matlabVersionShort;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the MATLAB version string (normal).
        /// </summary>
        string IInstallService.MatlabVersionNormal
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return matlabVersionNormal;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the MATLAB version string (long).
        /// </summary>
        string IInstallService.MatlabVersionLong
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return matlabVersionLong;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the MATLAB release string (e. g. R2016a).
        /// </summary>
        string IInstallService.MatlabRelease
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return matlabRelease;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Stateflow version string (short).
        /// </summary>
        string IInstallService.StateflowVersionShort
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return stateflowVersionShort;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Stateflow version string (normal).
        /// </summary>
        string IInstallService.StateflowVersionNormal
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return stateflowVersionNormal;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Stateflow version string (long).
        /// </summary>
        string IInstallService.StateflowVersionLong
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return stateflowVersionLong;
                }

                return null;
            }
        }
        /// <summary>
        /// Get the MATLAB base directory (parent directory of win32|64 subdirectories) as full path.
        /// </summary>
        /// <returns>
        /// The complete path to the MATLAB base directory.
        /// </returns>
        string IInstallService.MatlabRootFullPath
        {
            get { return path; }
        }

        /// <summary>
        /// Gets a MATLAB specific bin directory as full path depending if MATLAB is a native
        /// 32-bit or 64-bit installation (<c>win32</c> or <c>win64</c> respectively).
        /// </summary>
        /// <value>The platform specific bin path.</value>
        string IInstallService.PlatformSpecificBinPath
        {
            get
            {
                if (!matlabInstallationValid)
                {
                    return null;
                }

                var result = Path.Combine(path, IsMatlab64BitNative() ? ConstMatlab64BinSubpath : ConstMatlab32BinSubpath);
                // check if this is a valid matlab path
                using (new DisableWow64Redirect())
                {
                    // The folder is returned only if libmex.dll is there, otherwise an empty
                    // string; null is returned only for an invalid installation.
                    if (!File.Exists(Path.Combine(result, "libmex.dll")))
                        result = string.Empty;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets a MATLAB bin directory as full path.
        /// </summary>
        /// <value>The platform specific bin path.</value>
        string IInstallService.MatlabBinPath
        {
            get
            {
                if (!matlabInstallationValid)
                {
                    return null;
                }

                var result = Path.Combine(path, ConstMatlabBinSubpath);
                // check if this is a valid matlab path
                using (new DisableWow64Redirect())
                {
                    // An empty string means bin\matlab.exe is missing, while null means the
                    // installation is invalid.
                    if (!File.Exists(Path.Combine(result, "matlab.exe")))
                        result = string.Empty;
                }
                return result;
            }
        }

        /// <summary>Returns a value that indicates whether this MATLAB installation is a 64-bit installation on a 64-bit platform (when true) or a 32-bit installation on a 32-bit platform (when false).</summary>
        bool IInstallService.IsNative64Bit
        {
            get
            {
                if (!matlabInstallationValid)
                {
                    return false;
                }
                return IsMatlab64BitNative();
            }
        }

        #region Public Methods and Operators

        /// <summary>
        /// Correctly build the matlabrc.m file
        /// </summary>
        internal void WriteMatlabRcFile()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");

                // Nothing is written unless the copied hook file is present, so matlabrc.m never
                // calls a script that is missing.
                if (File.Exists(this.TorneTecRcDestinationPath))
                {
                    string theMatlabRcFile = MatlabRcPath;

                    // read out of matlabrc
                    List<string> fileList = new List<string>();
                    bool doNotAppend = false;

                    using (StreamReader reader = new StreamReader(theMatlabRcFile))
                    {
                        while (true)
                        {
                            if (reader.EndOfStream)
                            {
                                // loop is left by break statement
                                break;
                            }

                            string currentLine = reader.ReadLine();
                            if (currentLine == null)
                            {
                                // should not be seen here
                                break;
                            }

                            // The begin and end marker lines are dropped together with everything
                            // between them, and outside the block any line containing the hook
                            // name is dropped as well, so rewriting never leaves a duplicate block
                            // behind.
                            if (currentLine.Contains(TornetecRcBeginLine))
                            {
                                doNotAppend = true;
                            }
                            else if (currentLine.Contains(TornetecRcEndLine))
                            {
                                doNotAppend = false;
                            }
                            else if (!doNotAppend && !currentLine.Contains(ConstTornetecRc))
                            {
                                // if the current line is not between torneTec begin and end line and it doesn't contain the matlab-hook
                                fileList.Add(currentLine);
                            }
                        }
                    }

                    // write the lines based on old matlabrc in new file
                    using (StreamWriter writer = new StreamWriter(theMatlabRcFile))
                    {
                        foreach (string currentLine in fileList)
                        {
                            writer.WriteLine(currentLine);
                        }

                        writer.WriteLine(TornetecRcBeginLine);
                        var invoker = new InstallServiceProvider();
                        var queryService = invoker.CreateMatlabQuery();
                        
                        // some code lines (before user could run dsrehash command from MATLAB)
                        if (queryService.IsSourceVersionGreaterDestinationVersion(matlabVersionShort, "9.3"))
                        {
                            writer.WriteLine(TornetecRcRehashCodeLines);
                        }

                        var dotNetInitialization = MatlabIntegrationManager.Instance.GetRequiredMatlabDotNetInitialization(path);
                        // The initialization text is written only when one is returned, followed
                        // by a blank line that separates it from the hook call.
                        if (!string.IsNullOrEmpty(dotNetInitialization))
                        {
                            writer.WriteLine(dotNetInitialization);
                            writer.WriteLine();
                        }

                        writer.WriteLine(ConstTornetecRc + ";");
                        writer.WriteLine(TornetecRcEndLine);
                    }
                }
                else
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "File '" + this.TorneTecRcDestinationPath + "' does not exist. Method does nothing.");
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>
        /// Method to install hook for MATLAB
        /// </summary>
        void IInstallService.AddDsMatlabHook()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                if (!matlabInstallationValid)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Value of matlabInstallationValid is false. Method will do nothing.");
                }
                else
                {
                    // The copy must come first, because WriteMatlabRcFile does nothing when the
                    // destination file does not exist.
                    CopyTornetecRc();
                    WriteMatlabRcFile();
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>
        /// Method to remove hook from MATLAB
        /// </summary>
        void IInstallService.RemoveDsMatlabHook()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                // Unlike adding the hook, removal continues after logging, so it is attempted even
                // on an installation judged invalid.
                if (!matlabInstallationValid)
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Value of matlabInstallationValid is false. Method will do nothing.");
                }

                string theMatlabRcFile = MatlabRcPath;

                // read out of matlabrc
                List<string> fileList = new List<string>();

                // The same filter as WriteMatlabRcFile removes the marked block and any hook line,
                // but nothing is appended afterwards.
                using (new DisableWow64Redirect())
                {
                    using (StreamReader reader = new StreamReader(theMatlabRcFile))
                    {
                        bool doNotAppend = false;
                        while (true)
                        {
                            if (reader.EndOfStream)
                            {
                                // loop is left by break statement
                                break;
                            }

                            string currentLine = reader.ReadLine();
                            if (currentLine == null)
                            {
                                break;
                            }

                            if (currentLine.Contains(TornetecRcBeginLine))
                            {
                                doNotAppend = true;
                            }
                            else if (currentLine.Contains(TornetecRcEndLine))
                            {
                                doNotAppend = false;
                            }
                            else if (!doNotAppend && !currentLine.Contains(ConstTornetecRc))
                            {
                                // if the current line is not between torneTec begin and end line and it doesn't contain the matlab-hook
                                fileList.Add(currentLine);
                            }
                        }
                    }

                    using (StreamWriter writer = new StreamWriter(theMatlabRcFile))
                    {
                        foreach (string currentLine in fileList)
                        {
                            writer.WriteLine(currentLine);
                        }
                    }
                }

                // The hook file is deleted only after matlabrc.m has been rewritten, so the
                // startup script is never left calling a missing file if the rewrite throws.
                this.RemoveTornetecRc();
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>Indicates whether torneTec hooking can be added to this MATLAB installation (when true) or not (false).</summary>
        /// <returns><see langword="true"/> if torneTec hooking can be added to an installation, <see langword="false"/> otherwise</returns>
        bool IInstallService.CanAddDsMatlabHook
        {
            get
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                bool result = false;
                // The message is reset on every read, so it describes only this check and replaces
                // any reason left by construction.
                lastErrorMessage = string.Empty;

                try
                {
                    bool torneTecRcOriginalExists;
                    bool matlabRcExists;
                    string torneTecRcOriginalPath;
                    using (new DisableWow64Redirect())
                    {
                        torneTecRcOriginalPath = this.GetTorneTecRcSourcePath();
                        torneTecRcOriginalExists = File.Exists(torneTecRcOriginalPath);
                        matlabRcExists = File.Exists(MatlabRcPath);
                    }

                    // The checks run in a fixed order and only the first failure is reported:
                    // missing matlabrc.m, then missing source file, then an unwritable folder,
                    // then an unwritable matlabrc.m.
                    if (!matlabRcExists)
                    {
                        if (!string.IsNullOrEmpty(lastErrorMessage))
                        {
                            lastErrorMessage += Environment.NewLine;
                        }
                        lastErrorMessage += string.Format(Resources.ErrorFileNotFound, MatlabRcPath);
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "File '" + MatlabRcPath + "' does not exist.");
                    }
                    else if (!torneTecRcOriginalExists)
                    {
                        if (!string.IsNullOrEmpty(lastErrorMessage))
                        {
                            lastErrorMessage += Environment.NewLine;
                        }
                        lastErrorMessage = lastErrorMessage + Resources.ErrorDspacercSourceFileMissing + " (" + this.GetTorneTecRcSourcePath() + ")";
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "File '" + torneTecRcOriginalPath + "' does not exist.");
                    }
                    else
                    {
                        string uacErrorMessageFile;
                        bool isWritableAttribute = this.IsMatlabFolderWritable(out uacErrorMessageFile);
                        bool isWritableFileStream = IsMatlabRcWritable();

                        if (!isWritableAttribute)
                        {
                            if (!string.IsNullOrEmpty(lastErrorMessage))
                            {
                                lastErrorMessage += Environment.NewLine;
                            }
                            lastErrorMessage += string.Format(Resources.ErrorWriteAccessDeniedToMatlabFolder, uacErrorMessageFile);
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Matlab folder ist not writable.");
                        }
                        else if (!isWritableFileStream)
                        {
                            if (!string.IsNullOrEmpty(lastErrorMessage))
                            {
                                lastErrorMessage += Environment.NewLine;
                            }
                            lastErrorMessage += string.Format(Resources.ErrorWriteAccessDeniedToFile, MatlabRcPath);
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Method IsMatlabRcWritable() returned false.");
                        }
                        else
                        {
                            var isDsMatlabHookInstalled = ((IInstallService)this).IsDsMatlabHookInstalled;
                           

                            if (!isDsMatlabHookInstalled)
                            {
                                result = true;
                            }
                            else
                            {
                                // An installed hook replaces the message instead of appending to
                                // it.
                                lastErrorMessage = Resources.InstallServiceHookAlreadyInstalledInMatlabrc;
                            }
                        }
                    }

                    if (!result)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(GetType(), "Property will return false. The value of the field lastErrorMessage is '" + lastErrorMessage + "'.");
                    }

                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
                }
                catch (Exception exception)
                {
                    // The exception text is appended with no separator after any message gathered
                    // before it.
                    lastErrorMessage += exception.Message;
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
                }

                return result;
            }
        }

        /// <summary>Indicates whether torneTec hooking can be removed from this MATLAB installation (when true) or not (false).</summary>
        /// <returns><see langword="true"/> if torneTec hooking can be removed from an installation, <see langword="false"/> otherwise</returns>
        bool IInstallService.CanRemoveDsMatlabHook
        {
            get
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                bool result = false;
                bool matlabRcExists;
                using (new DisableWow64Redirect())
                {
                    matlabRcExists = File.Exists(MatlabRcPath);
                }
                // Removal needs the hook installed, matlabrc.m present and writable, but not the
                // source file.
                if (!((IInstallService)this).IsDsMatlabHookInstalled)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Matlab hook is not installed. Property will return false.");
                }
                else if (!matlabRcExists)
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "File '" + MatlabRcPath + "' does not exist.");
                }
                else if (!IsMatlabRcWritable())
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Method IsMatlabRcWritable() returned false.");
                }
                else
                {
                    result = true;
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
                return result;
            }
        }

        /// <summary>
        /// Obtains the current status of the MATLAB hook.
        /// </summary>
        /// <returns>Either an empty string if everything is fine or (possible multiline) string containing information about issues.</returns>
        string IInstallService.MatlabHookStatus
        {
            get
            {
                bool torneTecRcOriginalExists;
                bool matlabRcExists;
                using (new DisableWow64Redirect())
                {
                    torneTecRcOriginalExists = File.Exists(this.GetTorneTecRcSourcePath());
                    matlabRcExists = File.Exists(MatlabRcPath);
                }

                var msg = string.Empty;
                // Details are collected only when the applicable action, removal if installed or
                // adding otherwise, is unavailable; every failing condition is listed, not just
                // the first.
                if (((IInstallService)this).IsDsMatlabHookInstalled && !((IInstallService)this).CanRemoveDsMatlabHook ||
                    !((IInstallService)this).IsDsMatlabHookInstalled && !((IInstallService)this).CanAddDsMatlabHook)
                {
                    // consider this situation as bad, either to find out if MATLAB hook can be removed or added
                    if (!torneTecRcOriginalExists)
                    {
                        msg += string.Format(Resources.ErrorFileNotFound + " ", GetTorneTecRcSourcePath());
                    }

                    if (!matlabRcExists)
                    {
                        msg += string.Format(Resources.ErrorFileNotFound + " ", MatlabRcPath);
                    }

                    string uacErrorMessageFile;
                    if (!this.IsMatlabFolderWritable(out uacErrorMessageFile))
                    {
                        msg += string.Format(Resources.ErrorWriteAccessDeniedToMatlabFolder + " ", uacErrorMessageFile);
                    }

                    if (!this.IsMatlabRcWritable())
                    {
                        // This last part has no trailing space, unlike the ones before it.
                        msg += string.Format(Resources.ErrorWriteAccessDeniedToFile, MatlabRcPath);
                    }
                }

                return msg;
            }
        }

        /// <summary>
        /// Indicates whether the MATLAB hook is enabled.
        /// </summary>
        bool IInstallService.IsDsMatlabHookInstalled
        {
            get
            {
                bool tornetecRcExists;
                using (new DisableWow64Redirect())
                {
                    tornetecRcExists = File.Exists(TorneTecRcDestinationPath);
                }
                // The hook counts as installed only when the copied file exists in toolbox\local
                // and matlabrc.m mentions it.
                return tornetecRcExists && IsTornetecRcInMatlabRc();
            }
        }

        /// <summary>
        /// Indicates whether this instance is a local installation in the current Windows session.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is a local installation; otherwise, <c>false</c>.
        /// </value>
        bool IInstallService.IsLocalInstallation
        {
            get
            {
                bool isLocal = false;
                var ip = new InstallServiceProvider();
                var matlabLocalQuery = ip.CreateMatlabQuery();
                // Paths are compared without case, and the path must match a listed installation
                // exactly, for example a trailing backslash makes it a different path.
                string[] matlabInstallations = matlabLocalQuery.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64).ToArray();
                for (int j = 0; j < matlabInstallations.Length; j++)
                {
                    string iPathMatlab = (string)matlabInstallations.GetValue(j);
                    if (String.Compare(iPathMatlab, this.path, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        isLocal = true;
                        break;
                    }
                }
                return isLocal;
            }
        }

        /// <summary>
        /// Gets the real-time workshop version string (short).
        /// </summary>
        string IInstallService.RealTimeWorkshopVersionShort
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return realTimeWorkshopVersionShort;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the real-time workshop version string (normal).
        /// </summary>
        string IInstallService.RealTimeWorkshopVersionNormal
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return realTimeWorkshopVersionNormal;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the real-time workshop version string (long)
        /// </summary>
        string IInstallService.RealTimeWorkshopVersionLong
        {
            get
            {
                if (matlabInstallationValid)
                {
                    return realTimeWorkshopVersionLong;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the search paths.
        /// </summary>
        /// <returns>An <see cref="IList{String}"/> containing MATLAB search paths</returns>
        IList<string> IInstallService.GetMatlabSearchPaths()
        {
                IList<string> result = new List<string>();
                try
                {
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                    if (!matlabInstallationValid)
                    {
                        SessionManagerLogging.WriteErrorLogEntry(GetType(), "Value of matlabInstallationValid is false. Method will return an empty list.");
                    }

                    using (StreamReader reader = new StreamReader(Path.Combine(path, ConstPathdefsSubpath)))
                    {
                        string currentLine = reader.ReadLine();

                        // find pFStart
                        while (!reader.EndOfStream && currentLine != null)
                        {
                            // Spaces are removed only for finding the start marker, so "p = [" is
                            // also recognised.
                            currentLine = currentLine.Replace(" ", string.Empty);

                            // Also find "%%% BEGIN ENTRIES %%%", whose spaces are removed by now
                            if (currentLine.Contains(@"p=[") || currentLine.Contains(@"%%%BEGINENTRIES%%%"))
                            {
                                break;
                            }

                            currentLine = reader.ReadLine();
                        }

                        // If the marker was the last line, no entries are read and the list stays
                        // empty.
                        if (!reader.EndOfStream)
                        {
                            currentLine = reader.ReadLine();

                            // Read line containing "%%% BEGIN ENTRIES %%%" 
                            if (currentLine != null && currentLine.Contains(@"%%% BEGIN ENTRIES %%%"))
                            {
                                currentLine = reader.ReadLine();
                            }

                            // go to pFEnd
                            while (currentLine != null && !currentLine.Contains(@"%%% END ENTRIES %%%") && !currentLine.Contains(@"];") && !reader.EndOfStream)
                            {
                                currentLine = currentLine.TrimStart();
                                currentLine = currentLine.TrimEnd();
                                // Trailing dots from MATLAB "..." line continuations are trimmed
                                // before splitting.
                                currentLine = currentLine.TrimEnd('.');

                                string[] split = currentLine.Split(',');
                                string currentPath = string.Empty;

                                // Lines without a comma produce no entry.
                                if (split.Length > 1)
                                {
                                    // An entry such as "matlabroot,'\toolbox\x;', ..." splits into
                                    // "matlabroot" and the relative part, which is then appended
                                    // to the installation path.
                                    if (currentLine.Contains("matlabroot"))
                                    {
                                        currentPath = split[1];
                                    }
                                    else
                                    {
                                        currentPath = split[0];
                                    }
                                    currentPath = currentPath.TrimStart('\'');
                                    currentPath = currentPath.TrimEnd('\'');
                                    currentPath = currentPath.TrimEnd(';');

                                    if (currentLine.Contains("matlabroot"))
                                    {
                                        // The root is joined by plain concatenation, so the
                                        // relative part must start with a backslash.
                                        currentPath = path + currentPath;
                                    }
                                }

                                if (!string.IsNullOrEmpty(currentPath))
                                {
                                    result.Add(currentPath);
                                }

                                currentLine = reader.ReadLine();
                            }
                        }
                    }

                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
                }
                catch (Exception exception)
                {
                    SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
                }
           

            return result;
        }

        #endregion Public Methods and Operators

        #endregion IInstallService Members

        #region methods

        /// <summary>
        /// Checks if matlabrc is writeable or not
        /// </summary>
        /// <returns>bool value writeable or not</returns>
        private bool IsMatlabRcWritable()
        {
            try
            {
                using (new DisableWow64Redirect())
                {
                    // Opening in append mode tests write access without truncating or changing the
                    // file's content.
                    using (new StreamWriter(this.MatlabRcPath, true))
                    {
                        /* empty body uppon purpose */
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
                return false;
            }
        }

        /// <summary>
        /// Checks the matlab version based on its path (matlab2010a or matlab2011b)
        /// </summary>
        /// <returns>bool value</returns>
        private bool IsMatlab64BitNative()
        {
            bool result = false;
            try
            {
                bool fileMatlab32Exists;
                bool fileMatlabExeExists;
                using (new DisableWow64Redirect())
                {
                    fileMatlab32Exists = File.Exists(Path.Combine(path, ConstMatlab32ExeSubpath));
                    fileMatlabExeExists = File.Exists(Path.Combine(path, ConstMatlabexeSubpath));
                }

                // This lookup runs outside the redirect block, unlike the two checks above it.
                bool fileMatlab64Exists = File.Exists(Path.Combine(path, ConstMatlab64ExeSubpath));

                // Only a lone win32 executable counts as 32-bit; if both exist the branches fall
                // through to the error case and the result is false.
                if (fileMatlab32Exists && !fileMatlab64Exists)
                {
                    result = false;
                }
                else if (fileMatlab64Exists && !fileMatlab32Exists && DisableWow64Redirect.Is64BitOperatingSystem())
                {
                    result = true;
                }
                else if (fileMatlab64Exists && !fileMatlab32Exists && !DisableWow64Redirect.Is64BitOperatingSystem())
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "64-bit matlab.exe found but OS is 32-bit Windows. Method will return false.");
                }
                else if (!fileMatlab64Exists && fileMatlabExeExists)
                {
                    // no win32/64 directory, but a win64 MATLAB version
                    result = false;
                }
                else
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), "Both 32- and 64-bit matlab.exe or none of them available. Method will return false.");
                }
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }

            return result;
        }

        /// <summary>
        /// Checks if the MATLAB toolbox\local directory is writeable
        /// </summary>
        /// <param name="errorMessage">error message if occurs -> otherwise empty message</param>
        /// <returns>bool value </returns>
        private bool IsMatlabFolderWritable(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result;
            try
            {
                // A fresh GUID name keeps the probe file from colliding with any file another
                // process may be creating in the same folder at the same time.
                Guid guid = Guid.NewGuid(); // in case there is other MATLAB sessions running together with igen/md/pc
                string filePath = Path.Combine(this.path, ConstTornetecRcDirectory);
                filePath = Path.Combine(filePath, guid + ".m");

                using (new DisableWow64Redirect())
                {
                    // The folder is proven writable by actually creating and deleting a file,
                    // since checking attributes or ACLs alone can report access that is then
                    // refused.
                    File.Create(filePath).Close();
                    File.Delete(filePath);
                }

                result = true;
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
                result = false;
                errorMessage = exception.Message;
            }
            return result;
        }

        /// <summary>
        /// Gets the correct dspacerc path in addition to win version
        /// </summary>
        /// <returns>path where the dspacerc is located</returns>
        private string GetTorneTecRcSourcePath()
        {
            string result = string.Empty;

            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");

                // The source file is looked up under the Common Files folder that matches the
                // MATLAB bitness: the native one for 64-bit, the x86 one for 32-bit MATLAB on a
                // 64-bit OS, and the plain one on a 32-bit OS.
                if (IsMatlab64BitNative())
                {
                    result = Environment.GetEnvironmentVariable("CommonProgramW6432");
                }
                else if (DisableWow64Redirect.Is64BitOperatingSystem())
                {
                    result = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
                }
                else
                {
                    result = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                }

                // If the environment variable is missing the result stays empty, and callers then
                // test File.Exists on an empty path, which is false.
                if (string.IsNullOrEmpty(result))
                {
                    SessionManagerLogging.WriteErrorLogEntry(GetType(), Resources.ErrorFolderCommonProgramFilesCouldNotBeDetermined + ". Method will return an empty string.");
                }
                else
                {
                    result = Path.Combine(result, ConstTornetecRcSource);
                }

                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }

            return result;
        }

        /// <summary>
        /// Gets path to dspacerc-file
        /// </summary>
        private string TorneTecRcDestinationPath
        {
            get
            {
                return Path.Combine(path, ConstTornetecRcSubpath);
            }
        }

        /// <summary>
        /// Gets path to matlabrc-file.
        /// </summary>
        private string MatlabRcPath
        {
            get
            {
                return Path.Combine(path, ConstMatlabRcSubpath);
            }
        }

        /// <summary>
        /// copies the dspacerc from various paths to matlab path
        /// </summary>
        private void CopyTornetecRc()
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.");
                using (new DisableWow64Redirect())
                {
                    var torneTecRcOriginalFileInfo = new FileInfo(GetTorneTecRcSourcePath());
                    var torneTecRcDestinationPath = this.TorneTecRcDestinationPath;
                    File.Copy(torneTecRcOriginalFileInfo.FullName, torneTecRcDestinationPath, true);
                    SessionManagerLogging.WriteInfoLogEntry(GetType(), "Copied dspacerc.m to " + torneTecRcDestinationPath + ".");
                }
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.");
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>
        /// removes dspacerc from architecture depending if exist
        /// </summary>
        private void RemoveTornetecRc()
        {
            using (new DisableWow64Redirect())
            {
                if (File.Exists(TorneTecRcDestinationPath))
                {
                    File.Delete(TorneTecRcDestinationPath);
                }
            }
        }

        /// <summary>
        /// Determines whether [is dspacerc in matlab rc].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is dspacerc in matlab rc]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTornetecRcInMatlabRc()
        {
            bool result = false;
            using (new DisableWow64Redirect())
            {
                if (File.Exists(this.MatlabRcPath))
                {
                    using (StreamReader sr = new StreamReader(this.MatlabRcPath))
                    {
                        // This is a plain substring test for the hook name anywhere in matlabrc.m,
                        // so any line merely mentioning it also counts as installed.
                        result = sr.ReadToEnd().Contains(ConstTornetecRc);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the version strings for Matlab, Simulink and Stateflow.
        /// </summary>
        private bool ReadVersionStrings()
        {
            bool result;
            // Every contents file is read with WOW64 redirection disabled, so a 32-bit process
            // sees the same files as the native installation.
            using (new DisableWow64Redirect())
            {
                // Only the MATLAB version decides the result; missing Simulink, Stateflow or coder
                // files just leave their fields at "0.0" and empty strings.
                result = this.ReadMatlabVersionStrings();
                this.ReadSimulinkVersionStrings();
                this.ReadStateflowVersionStrings();
                this.ReadRealTimeWorkshopVersionStrings();
            }
            return result;
        }

        /// <summary>
        /// Reads the matlab contents strings.
        /// </summary>
        /// <returns><c>true</c> if the version could determined from the contents file</returns>
        private bool ReadMatlabVersionStrings()
        {
            matlabVersionShort = "0.0";
            matlabVersionNormal = string.Empty;
            matlabVersionLong = string.Empty;
            matlabRelease = string.Empty;
            try
            {
                var matlabContentsFilePath = Path.Combine(path, ConstMatlabContentsSubpath);
                if (File.Exists(matlabContentsFilePath))
                {
                    using (StreamReader streamReader = new StreamReader(matlabContentsFilePath))
                    {
                        // read first line 
                        streamReader.ReadLine();

                        // read that one containing <whitespace>x.y<whitespace>[(<release>)<whitespace>]<date>
                        // x.y is the Matlab version (short)
                        // the date contains the short month name (3 letters) and a 4 digit year
                        var line = streamReader.ReadLine()?.TrimStart() ?? string.Empty;
                        // The version line must start with a space before the number, which is why
                        // the reader keeps the leading space after TrimStart only inside the line,
                        // and Short needs at least "x.y" here, unlike the other toolboxes.
                        // Example: "% Version 9.3 (R2017b) 24-Jul-2017" gives Short "9.3", Display
                        // "(R2017b)" and Date "24-Jul-2017". A version of four parts such as
                        // "9.3.0.713579" does not match: the space must come after three parts at most.
                        var match = Regex.Match(line, @"\ (?<Short>\d+\.\d+(\.\d+)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                        // A match never has fewer than three groups, so the Success test is what
                        // decides. On failure the short version stays "0.0" and the normal string
                        // stays empty, which makes the method return false.
                        if (match.Success && match.Groups.Count >= 3)
                        {
                            matlabVersionShort = match.Groups["Short"].Value;
                            matlabVersionNormal = "MATLAB Version " + matlabVersionShort;

                            matlabVersionLong = matlabVersionNormal + " " + match.Groups["Display"].Value + " " + match.Groups["Date"].Value;
                            // When the optional Display group is missing, the concatenation leaves
                            // two spaces between the normal string and the date, and this
                            // collapses them into one.
                            matlabVersionLong = matlabVersionLong.Replace("  ", " ");
                            // The release is the Display text without its parentheses, for example
                            // "(R2017b)" becomes "R2017b", or empty when the line carries no
                            // release.
                            matlabRelease = match.Groups["Display"].Value;
                            matlabRelease = matlabRelease.TrimStart('(');
                            matlabRelease = matlabRelease.TrimEnd(')');
                        }
                        else
                        {
                            lastErrorMessage = string.Format(Resources.ErrorReadMatlabVersionStringsUnknownMATLABVersionStringFormat, line);
                        }
                    }
                }
                else
                {
                    lastErrorMessage = string.Format(Resources.ErrorReadMatlabVersionStringsFileNotFound, matlabContentsFilePath);
                }
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
            // Validity rests only on the MATLAB contents file having matched, because
            // matlabVersionNormal is set nowhere else.
            return !string.IsNullOrEmpty(matlabVersionNormal);
        }

        /// <summary>
        /// Reads the simulink Version information from "contents.m".
        /// </summary>
        private void ReadSimulinkVersionStrings()
        {
            simulinkVersionShort = "0.0";
            simulinkVersionNormal = string.Empty;
            simulinkVersionLong = string.Empty;

            try
            {
                var simulinkContentsFilePath = Path.Combine(path, ConstSimulinkContentsSubpath);
                if (File.Exists(simulinkContentsFilePath))
                {
                    using (StreamReader streamReader = new StreamReader(simulinkContentsFilePath))
                    {
                        // read first line 
                        streamReader.ReadLine();

                        // read that one containing <whitespace>x.y<whitespace>[(<release>)<whitespace>]<date>
                        // x.y is the Simulink version (short)
                        // the date contains the short month name (3 letters) and a 4 digit year
                        var line = streamReader.ReadLine()?.TrimStart() ?? string.Empty;
                        // Unlike the MATLAB pattern, Short may be a single number here, for
                        // example " 10 (R2019b) 18-Jul-2019" yields Short "10".
                        var match = Regex.Match(line, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                        if (match.Success && match.Groups.Count >= 3)
                        {
                            simulinkVersionShort = match.Groups["Short"].Value;
                            simulinkVersionNormal = "Simulink Version " + match.Groups["Short"].Value;

                            simulinkVersionLong = simulinkVersionNormal + " " + match.Groups["Display"].Value + " " + match.Groups["Date"].Value;
                            simulinkVersionLong = simulinkVersionLong.Replace("  ", " ");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>
        /// Reads the stateflow Version information from "contents.m".
        /// </summary>
        private void ReadStateflowVersionStrings()
        {
            stateflowVersionShort = "0.0";
            stateflowVersionNormal = string.Empty;
            stateflowVersionLong = string.Empty;

            try
            {
                var stateflowContentsFilePath = Path.Combine(path, ConstStateflowContentsSubpath);
                if (File.Exists(stateflowContentsFilePath))
                {
                    using (StreamReader streamReader = new StreamReader(stateflowContentsFilePath))
                    {
                        // read first line 
                        streamReader.ReadLine();

                        // read that one containing <whitespace>x.y<whitespace>[(<release>)<whitespace>]<date>
                        // x.y is the Stateflow version (short)
                        // the date contains the short month name (3 letters) and a 4 digit year
                        var line = streamReader.ReadLine()?.TrimStart() ?? string.Empty;
                        var match = Regex.Match(line, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                        if (match.Success && match.Groups.Count >= 3)
                        {
                            stateflowVersionShort = match.Groups["Short"].Value;
                            stateflowVersionNormal = "Stateflow Version " + match.Groups["Short"].Value;

                            stateflowVersionLong = stateflowVersionNormal + " " + match.Groups["Display"].Value + " " + match.Groups["Date"].Value;
                            stateflowVersionLong = stateflowVersionLong.Replace("  ", " ");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }

        /// <summary>
        /// Reads the real-time workshop Version information from "contents.m".
        /// </summary>
        private void ReadRealTimeWorkshopVersionStrings()
        {
            realTimeWorkshopVersionShort = "0.0";
            realTimeWorkshopVersionNormal = string.Empty;
            realTimeWorkshopVersionLong = string.Empty;

            try
            {
                var realTimeWorkshopContentsPath = Path.Combine(this.path, ConstRtwContentsSubpath);
                if (File.Exists(realTimeWorkshopContentsPath))
                {
                    using (var sr = new StreamReader(realTimeWorkshopContentsPath))
                    {
                        // read first line 
                        string line = sr.ReadLine() ?? string.Empty;
                        
                        // read that one containing <whitespace>x.y<whitespace>[(<release>)<whitespace>]<date>
                        // x.y is the toolbox version (short)
                        // the date contains the short month name (3 letters) and a 4 digit year
                        var versionLine = sr.ReadLine()?.TrimStart() ?? string.Empty;
                        var match = Regex.Match(versionLine, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                        if (match.Success && match.Groups.Count >= 3)
                        {
                            realTimeWorkshopVersionShort = match.Groups["Short"].Value;
                            // The product name comes from the first line with its leading percent
                            // signs and spaces removed, so the normal string reads like "<title>
                            // Version 8.5".
                            realTimeWorkshopVersionNormal = line.TrimStart('%').TrimStart(' ') + " Version " + match.Groups["Short"].Value;

                            realTimeWorkshopVersionLong = realTimeWorkshopVersionNormal + " " + match.Groups["Display"].Value + " " + match.Groups["Date"].Value;
                            realTimeWorkshopVersionLong = realTimeWorkshopVersionLong.Replace("  ", " ");
                        }
                    }
                }
                else
                {
                    // There was the case that for MATLAB R2013a only the Simulink coder toolbox was installed (no RTW toolbox)
                    foreach (var coderContentsSubPath in ConstCoderContentsSubpaths)
                    {
                        var simulinkCoderContentsPath = Path.Combine(this.path, coderContentsSubPath);
                        if (File.Exists(simulinkCoderContentsPath))
                        {
                            using (var sr = new StreamReader(simulinkCoderContentsPath))
                            {
                                // read first line 
                                string line = sr.ReadLine() ?? string.Empty;

                                // read that one containing <whitespace>x.y<whitespace>[(<release>)<whitespace>]<date>
                                // x.y is the toolbox version (short)
                                // the date contains the short month name (3 letters) and a 4 digit year
                                var versionLine = sr.ReadLine()?.TrimStart() ?? string.Empty;
                                var match = Regex.Match(versionLine, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                                if(match.Success && match.Groups.Count >= 3)
                                {
                                    realTimeWorkshopVersionShort = match.Groups["Short"].Value;
                                    realTimeWorkshopVersionNormal = line.TrimStart('%').TrimStart(' ') + " Version " + match.Groups["Short"].Value;

                                    realTimeWorkshopVersionLong = realTimeWorkshopVersionNormal + " " + match.Groups["Display"].Value + " " + match.Groups["Date"].Value;
                                    realTimeWorkshopVersionLong = realTimeWorkshopVersionLong.Replace("  ", " ");
                                    // Without this break a later coder path that also matches
                                    // would overwrite the values taken from the earlier one.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, exception);
            }
        }
        #endregion methods
    }
}
