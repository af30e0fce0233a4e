/*
 * Brings a signed XML file of Matlab compatibility overrides into installation sets and applies
 * it. Import checks that the file exists, matches the embedded schema, carries a valid signature
 * and deserializes. It then copies the file into each installation set whose Guid starts with the
 * file's target prefix and applies it at once. ApplyOverrides(InstallationSet) later re-applies
 * the stored copy after checking it again. Applying adjusts the set's minimum 32 and 64 bit
 * versions, platform support and supported-version list, then clears integrations with Matlab
 * installations that fall below a minimum. Export copies a stored file back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;
using torneTec.Common.Matlab;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Enums;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.ContentProvider;
using torneTec.SessionManager.Logging;
using torneTec.SessionManager.Properties;
using torneTec.SessionManager.Services;

namespace torneTec.SessionManager.Misc
{
    /// <summary>
    /// Helper class responsible for getting Matlab compatibility overrides applied for an installation.
    /// </summary>
    internal class MatlabCompatibilityOverridesManager
    {
        #region Member variables

        /// <summary>
        /// Provides the InstallationSets searched by Import and the root-directory lookup used by
        /// the second Export overload.
        /// </summary>
        private readonly InstallationSetServer sessionManager;

        #endregion

        #region Constructor

        internal MatlabCompatibilityOverridesManager(InstallationSetServer sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        #endregion

        #region Properties

        private InstallationSetServer SessionManager
        {
            get { return this.sessionManager; }
        }

        private MatlabIntegrationManager MatlabIntegrationManager
        {
            // Read on every access, so all calls go to the shared
            // MatlabIntegrationManager.Instance.
            get { return MatlabIntegrationManager.Instance; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clears the integration between the target set and each associated Matlab installation
        /// whose version is below the minimum for its own bitness. It does so only when
        /// PreconditionRequest grants write access to integrations. Exceptions are logged, not
        /// thrown, so ApplyOverrides carries on regardless.
        /// </summary>
        private void RemoveUnsupportedMatlabIntegrations(MatlabCompatibilityOverrides matlabCompatibilityOverrides, InstallationSet targetInstallationSet)
        {
            try
            {
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.");

                if (PreconditionRequest.Instance.HasCurrentMatlabIntegrationWriteAccess)
                {
                    bool matlabIntegrationsRemoved = false;

                    // With no overrides, content or SupportedMatlabVersions there is nothing to
                    // compare against, so the flag stays false and only the no-removal entry is
                    // logged.
                    if ((matlabCompatibilityOverrides != null) && (matlabCompatibilityOverrides.Content != null) && (matlabCompatibilityOverrides.Content.SupportedMatlabVersions != null))
                    {
                        bool minVersion32IsSet = !string.IsNullOrEmpty(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion32);
                        bool minVersion64IsSet = !string.IsNullOrEmpty(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion64);

                        // An empty or missing minimum turns off the check for that bitness; if
                        // both are unset, no Matlab installation is queried at all.
                        if (minVersion64IsSet || minVersion32IsSet)
                        {
                            IList<IInstallService> associatedMatlabInstallationsInstallServices = this.MatlabIntegrationManager.GetAssociatedMatlabInstallationsInstallServices(targetInstallationSet.RootDirectory);

                            if (associatedMatlabInstallationsInstallServices.Count > 0)
                            {
                                IMatlabQuery matlabQuery = this.MatlabIntegrationManager.CreateMatlabQuery();

                                foreach (IInstallService matlabInstallation in associatedMatlabInstallationsInstallServices)
                                {
                                    // Each installation is tested only against the minimum for its
                                    // own bitness: a native 64 bit installation against
                                    // LeastSupportedMatlabVersion64, any other against
                                    // LeastSupportedMatlabVersion32. The integration is cleared
                                    // when that minimum compares greater than the installation's
                                    // short version.
                                    if (((minVersion32IsSet) && (!matlabInstallation.IsNative64Bit) && (matlabQuery.IsSourceVersionGreaterDestinationVersion(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion32, matlabInstallation.MatlabVersionShort)))
                                        || ((minVersion64IsSet) && (matlabInstallation.IsNative64Bit) && (matlabQuery.IsSourceVersionGreaterDestinationVersion(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion64, matlabInstallation.MatlabVersionShort))))
                                    {
                                        // e.g. integration for 32 bit version is no longer supported
                                        this.MatlabIntegrationManager.ClearIntegratedAndSave(targetInstallationSet.RootDirectory, matlabInstallation.MatlabRootFullPath, true);
                                        matlabIntegrationsRemoved = true;
                                    }
                                }
                            }
                        }
                    }

                    if (!matlabIntegrationsRemoved)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "No integrations to be removed.");
                    }
                }
                else
                {
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "It is not allowed to modify any Matlab integrations corresponding to the PreconditionRequest properties. So no Matlab integrations will be removed.");
                }

                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "RemoveUnsupportedMatlabIntegrations");
            }
        }

        /// <summary>
        /// Each installation set gets its own folder, CommonApplicationData/torneTec/&lt;set
        /// Guid&gt;/&lt;overrides folder name&gt;, so sets with different Guids never share a
        /// stored file.
        /// </summary>
        private string GetOverridesFolderFullPath(InstallationSet installationSet)
        {
            return Path.Combine(EnvironmentInfo.CommonApplicationData, "torneTec", installationSet.Guid, Constants.MatlabCompatibilityOverridesFolderName);
        }

        private string GetOverridesFileFullPath(InstallationSet installationSet)
        {
            return Path.Combine(this.GetOverridesFolderFullPath(installationSet), Constants.MatlabCompatibilityOverridesFileName);
        }

        /// <summary>
        /// Returns null rather than throwing in every failure case: a missing file, schema errors,
        /// a deserialized object that is not MatlabCompatibilityOverrides, or any exception while
        /// reading. The file is read twice, once as text for schema validation and once through
        /// XmlSerializer.
        /// </summary>
        private MatlabCompatibilityOverrides CreateMatlabCompatibilityOverridesObject(string overridesFileFullPath)
        {
            MatlabCompatibilityOverrides matlabCompatibilityOverrides = null;

            try
            {
                if (File.Exists(overridesFileFullPath))
                {
                    string xmlContent;

                    using (StreamReader reader = File.OpenText(overridesFileFullPath))
                    {
                        xmlContent = reader.ReadToEnd();
                    }

                    // Resources.MatlabCompatibilityOverrides is the schema the text is checked
                    // against; on errors the result stays null and only a log entry is written.
                    var xmlValidator = new XMLValidator(xmlContent, Resources.MatlabCompatibilityOverrides);

                    if (xmlValidator.HasErrors)
                    {
                        string validationInfo = xmlValidator.GetErrorText(overridesFileFullPath);

                        SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "The xml file is not valid for the schema MatlabCompatibilityOverrides.xsd. Result of the validator: '" + validationInfo +
                            "'. Method will throw an exception.");
                    }
                    else
                    {
                        var serializer = new XmlSerializer(typeof(MatlabCompatibilityOverrides));

                        using (var reader = new StreamReader(overridesFileFullPath))
                        {
                            // The as cast gives null if the root object is of another type, which
                            // the check below logs.
                            matlabCompatibilityOverrides = serializer.Deserialize(reader) as MatlabCompatibilityOverrides;

                            if (matlabCompatibilityOverrides == null)
                            {
                                string deserializationErrorInfo = "An error occurred while deserializing the xml file '" + overridesFileFullPath + "'.";
                                SessionManagerLogging.WriteErrorLogEntry(this.GetType(), deserializationErrorInfo + " Method will throw an exception.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "CreateMatlabCompatibilityOverridesObject");
                matlabCompatibilityOverrides = null;
            }

            return matlabCompatibilityOverrides;
        }

        /// <summary>
        /// Changes installationSet in place. It does nothing when any argument or Content is null,
        /// and it logs rather than throws on failure, so changes made before an exception stay
        /// applied.
        /// </summary>
        private void ApplyOverrides(InstallationSet installationSet, MatlabCompatibilityOverrides matlabCompatibilityOverrides)
        {
            try
            {
                if ((installationSet != null) && (matlabCompatibilityOverrides != null) && (matlabCompatibilityOverrides.Content != null))
                {
                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start applying overrides for installation '" + installationSet.RootDirectory + "'.");

                    // The last character of TargetInstallation is dropped and the rest serves as a
                    // Guid prefix: a value "AB12X" matches every set whose Guid starts with
                    // "AB12". An empty value makes Remove throw, which the catch below logs.
                    string targetGuidPrefix = matlabCompatibilityOverrides.Content.TargetInstallation.Remove(matlabCompatibilityOverrides.Content.TargetInstallation.Length - 1);
                    if (installationSet.Guid.StartsWith(targetGuidPrefix))
                    {
                        // Each minimum is replaced only when the file gives a non-empty value, so
                        // an omitted element keeps the set's current minimum.
                        if (matlabCompatibilityOverrides.Content.SupportedMatlabVersions != null)
                        {
                            if (!string.IsNullOrEmpty(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion32))
                            {
                                installationSet.LeastSupportedMatlabVersion32 = matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion32;
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Modified property InstallationSet.LeastSupportedMatlabVersion32. New value: " + installationSet.LeastSupportedMatlabVersion32);
                            }

                            if (!string.IsNullOrEmpty(matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion64))
                            {
                                installationSet.LeastSupportedMatlabVersion64 = matlabCompatibilityOverrides.Content.SupportedMatlabVersions.LeastSupportedMatlabVersion64;
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Modified property InstallationSet.LeastSupportedMatlabVersion64. New value: " + installationSet.LeastSupportedMatlabVersion64);
                            }

                            // XmlSerializer sets SupportedMatlabPlatformSpecified only when the
                            // optional element was present, so an absent element leaves
                            // MlPlatformSupport unchanged.
                            if (matlabCompatibilityOverrides.Content.SupportedMatlabVersions.SupportedMatlabPlatformSpecified)
                            {
                                // Converted by member name; a name with no matching
                                // MlPlatformSupport member makes Enum.Parse throw, and the
                                // minimums already set above remain in place.
                                installationSet.MlPlatformSupport = (MlPlatformSupport)Enum.Parse(typeof(MlPlatformSupport), matlabCompatibilityOverrides.Content.SupportedMatlabVersions.SupportedMatlabPlatform.ToString());
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Modified property InstallationSet.MlPlatformSupport. New value: " + installationSet.MlPlatformSupport.ToString());
                            }
                        }

                        if (matlabCompatibilityOverrides.Content.AddedMatlabSupport != null)
                        {
                            foreach (MatlabType addedMatlab in matlabCompatibilityOverrides.Content.AddedMatlabSupport)
                            {
                                installationSet.AddSupportedMatlabVersion(addedMatlab.MatlabVersion, addedMatlab.Native64Bit);
                                string addedMatlabBitness = addedMatlab.Native64Bit ? "(64 Bit)" : "(32 Bit)";
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Added support for Matlab version '" + addedMatlab.MatlabVersion + "' " + addedMatlabBitness + ".");
                            }
                        }

                        if (matlabCompatibilityOverrides.Content.RemovedMatlabSupport != null)
                        {
                            foreach (MatlabType removedMatlab in matlabCompatibilityOverrides.Content.RemovedMatlabSupport)
                            {
                                installationSet.RemoveSupportedMatlabVersion(removedMatlab.MatlabVersion, removedMatlab.Native64Bit);
                                string removedMatlabBitness = removedMatlab.Native64Bit ? "(64 Bit)" : "(32 Bit)";
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Removed support for Matlab version '" + removedMatlab.MatlabVersion + "' " + removedMatlabBitness + ".");
                            }
                        }

                        // Runs last and reads the minimums from this same overrides object, so
                        // integrations are pruned against the values the file supplies.
                        this.RemoveUnsupportedMatlabIntegrations(matlabCompatibilityOverrides, installationSet);
                    }
                    else
                    {
                        SessionManagerLogging.WriteErrorLogEntry(this.GetType(), "The configuration file is not intended for this torneTec installation and will be ignored.");
                    }

                    SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End applying overrides for installation '" + installationSet.RootDirectory + "'.");
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "ApplyOverrides");
            }
        }

        /// <summary>
        /// On .NET Framework the check goes to LegacyHelperAccess.VerifyXml; on runtimes whose
        /// FrameworkDescription begins otherwise, Verify checks it with SignedXml. Both use the
        /// same public key resource.
        /// </summary>
        private bool HasValidSignature(string fullPathToXmlFile)
        {
            if (RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework"))
            {
                return LegacyHelperAccess.VerifyXml(fullPathToXmlFile, Resources.XmlSigningPublicKey);
            }

            return this.Verify(fullPathToXmlFile);
        }

        private bool Verify(string fullPathToXmlFile)
        {
            bool hasValidSignature = false;

            try
            {
                // The RSA key is built from the public key XML in the resources; only verification
                // is done, so no private key is needed.
                using var rsaProvider = new RSACryptoServiceProvider();
                rsaProvider.FromXmlString(Resources.XmlSigningPublicKey);

                // Read the signed before signing XML to be signed content.
                var doc = new XmlDocument { PreserveWhitespace = false, XmlResolver = null };
                doc.Load(fullPathToXmlFile);

                // Create signedXML object
                var signedXml = new SignedXml(doc) { SigningKey = rsaProvider };

                // Create a Reference object.
                var reference = new Reference { Uri = string.Empty };

                // Create an XmlDsigEnvelopedSignatureTransform object
                var transform = new XmlDsigEnvelopedSignatureTransform();

                // Add the XmlDsigEnvelopedSignatureTransform object to the reference collection.
                reference.AddTransform(transform);
                signedXml.AddReference(reference);

                // Only the first element named Signature is used; a file without one leaves the
                // result false.
                XmlNodeList nl = doc.GetElementsByTagName("Signature");
                if (nl.Count > 0)
                {
                    // Load the signature document.
                    signedXml.LoadXml((XmlElement)nl[0]);

                    // CheckSignature verifies the signature value with the public key and the
                    // digests of the references read from the loaded signature element.
                    hasValidSignature = signedXml.CheckSignature(rsaProvider);
                }
            }
            catch (CryptographicException cryptographicException)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, cryptographicException, "Verify");
                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Due to this exception (The method SignedXml.LoadXml() in module System.Security.Cryptography.Xml.dll may have an error) we try to verify the xml file using the module LegacyHelper.Net48.");
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(GetType(), true, ex, "Verify");
            }

            return hasValidSignature;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Re-applies the overrides file stored for this set, if there is one. A missing file is
        /// skipped silently, and a file with an invalid signature is logged and ignored. A file
        /// that fails the schema or deserialization yields null from
        /// CreateMatlabCompatibilityOverridesObject and is ignored as well. Nothing is thrown to
        /// the caller.
        /// </summary>
        internal void ApplyOverrides(InstallationSet installationSet)
        {
            try
            {
                if (installationSet != null)
                {
                    string overridesFile = this.GetOverridesFileFullPath(installationSet);

                    if (File.Exists(overridesFile))
                    {
                        if (this.HasValidSignature(overridesFile))
                        {
                            MatlabCompatibilityOverrides matlabCompatibilityOverrides = this.CreateMatlabCompatibilityOverridesObject(overridesFile);

                            if (matlabCompatibilityOverrides != null)
                            {
                                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Found configuration file to modify Matlab compatibility for installation '" + installationSet.RootDirectory + "'.");
                                this.ApplyOverrides(installationSet, matlabCompatibilityOverrides);
                            }
                        }
                        else
                        {
                            string validationInfo = "Integrity check failed. No valid signature found. The file '" + overridesFile + "' will not be imported.";
                            SessionManagerLogging.WriteErrorLogEntry(this.GetType(), validationInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionManagerLogging.WriteExceptionLogEntry(this.GetType(), true, ex, "ApplyOverrides");
            }
        }

        /// <summary>
        /// Imports a configuration file and applies the configuration on one or more torneTec installations.
        /// </summary>
        /// <param name="fullPathToXmlFile">The full path to the configuration file (Matlab version override file, MatlabCompatibilityOverrides.xml).</param>
        /// <param name="overrideExisting">Indicates whether an existing configuration file of a torneTec installation should be overridden. Note that the file will be overridden, even if the file specified by <paramref name="fullPathToXmlFile"/> is not valid.</param>
        /// <exception cref="SessionManagerException">Thrown if no valid target for the file in <paramref name="fullPathToXmlFile"/> is found, the file in <paramref name="fullPathToXmlFile"/> is invalid or an unexpected exception occurs.</exception>
        /// <returns>A list of root directories of the affected torneTec installations.</returns>
        internal List<string> Import(string fullPathToXmlFile, bool overrideExisting)
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.");

            List<string> installationRoots = new List<string>();

            // The checks run in this order, and each failure throws SessionManagerException before
            // anything is written: the file exists, matches the schema, has a valid signature,
            // deserializes, and has at least one target.
            if (!File.Exists(fullPathToXmlFile))
            {
                string fileNotFoundInfo = "The file '" + fullPathToXmlFile + "' does not exist.";
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), fileNotFoundInfo + " Method will throw an exception.");
                throw new SessionManagerException(fileNotFoundInfo);
            }

            string xmlContent;

            using (StreamReader reader = File.OpenText(fullPathToXmlFile))
            {
                xmlContent = reader.ReadToEnd();
            }

            // Checked here so the exception carries the validator text;
            // CreateMatlabCompatibilityOverridesObject checks the schema again on its own.
            var xmlValidator = new XMLValidator(xmlContent, Resources.MatlabCompatibilityOverrides);

            if (xmlValidator.HasErrors)
            {
                string validationInfo = xmlValidator.GetErrorText(fullPathToXmlFile);

                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "The xml file is not valid for the schema MatlabCompatibilityOverrides.xsd. Result of the validator: '" + validationInfo +
                    "'. Method will throw an exception.");
                throw new SessionManagerException(validationInfo);
            }

            if (!this.HasValidSignature(fullPathToXmlFile))
            {
                string signatureValidationInfo = "Integrity check failed. No valid signature found. The file '" + fullPathToXmlFile + "' will not be imported.";
                SessionManagerLogging.WriteErrorLogEntry(this.GetType(), signatureValidationInfo + " Method will throw an exception.");
                throw new SessionManagerException(signatureValidationInfo);
            }

            MatlabCompatibilityOverrides matlabCompatibilityOverrides = this.CreateMatlabCompatibilityOverridesObject(fullPathToXmlFile);

            if (matlabCompatibilityOverrides == null)
            {
                string deserializationErrorInfo = "An error occurred while deserializing the xml file '" + fullPathToXmlFile + "'.";
                SessionManagerLogging.WriteErrorLogEntry(this.GetType(), deserializationErrorInfo + " Method will throw an exception.");
                throw new SessionManagerException(deserializationErrorInfo);
            }

            // Same prefix rule as in ApplyOverrides; when several sets share the prefix, all of
            // them receive the file.
            string targetGuidPrefix = matlabCompatibilityOverrides.Content.TargetInstallation.Remove(matlabCompatibilityOverrides.Content.TargetInstallation.Length - 1);
            List<InstallationSet> targetInstallationSets = new List<InstallationSet>();
            foreach (InstallationSet installationSet in this.SessionManager.InstallationSets)
            {
                if (installationSet.Guid.StartsWith(targetGuidPrefix))
                {
                    targetInstallationSets.Add(installationSet);
                }
            }

            if (targetInstallationSets.Count == 0)
            {
                const string targetNotFoundInfo = "Could not find an appropriate target installation for the specified file.";
                SessionManagerLogging.WriteErrorLogEntry(this.GetType(), targetNotFoundInfo + " Method will throw an exception.");
                throw new SessionManagerException(targetNotFoundInfo);
            }

            // All targets are checked before any copy, so with overrideExisting false a single
            // existing file stops the whole import and no target is changed.
            if (!overrideExisting)
            {
                foreach (InstallationSet targetInstallationSet in targetInstallationSets)
                {
                    string targetFile = this.GetOverridesFileFullPath(targetInstallationSet);

                    if (File.Exists(targetFile))
                    {
                        string fileExistsInfo = "The target file '" + targetFile + "' already exists.";
                        SessionManagerLogging.WriteErrorLogEntry(this.GetType(), fileExistsInfo + " Method will throw an exception.");
                        throw new SessionManagerException(fileExistsInfo);
                    }
                }
            }

            // For each target: create the folder if needed, copy the file, apply it to the
            // in-memory set, then record its root. An exception at a later target leaves earlier
            // targets already copied and applied.
            foreach (InstallationSet targetInstallationSet in targetInstallationSets)
            {
                string targetDirectory = this.GetOverridesFolderFullPath(targetInstallationSet);
                string targetFile = this.GetOverridesFileFullPath(targetInstallationSet);

                if (File.Exists(targetFile))
                {
                    string fileExistsInfo = "The target file '" + targetFile + "' already exists.";

                    if (overrideExisting)
                    {
                        SessionManagerLogging.WriteInfoLogEntry(this.GetType(), fileExistsInfo + " File will be overwritten.");
                    }
                }

                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }

                // The same overwrite flag as above; when it is false the pre-check has already
                // thrown for any existing target.
                File.Copy(fullPathToXmlFile, targetFile, overrideExisting);
                SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Copied file '" + targetFile + "' for installation '" + targetInstallationSet.RootDirectory + "'.");

                this.ApplyOverrides(targetInstallationSet, matlabCompatibilityOverrides);
                installationRoots.Add(targetInstallationSet.RootDirectory);
            }

            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.");

            return installationRoots;
        }

        /// <summary>
        /// Only tests that the stored file exists; its schema and signature are not checked here.
        /// </summary>
        internal bool HasCompatibilityOverrides(InstallationSet installationSet)
        {
            return (installationSet != null) && (File.Exists(this.GetOverridesFileFullPath(installationSet)));
        }

        /// <summary>
        /// Copies the stored file unchanged to fullPathToXmlFile. A null installationSet does
        /// nothing beyond logging, and a set without a stored file throws SessionManagerException.
        /// File.Copy throws if the destination exists and overwriteExisting is false.
        /// </summary>
        internal void Export(string fullPathToXmlFile, InstallationSet installationSet, bool overwriteExisting)
        {
            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "Start.");
            SessionManagerLogging.WriteInfoLogEntry("Parameters: fullPathToXmlFile=" + fullPathToXmlFile + "overwriteExisting=" + overwriteExisting.ToString() + ".");

            if (installationSet != null)
            {
                string overridesFile = this.GetOverridesFileFullPath(installationSet);

                if (!File.Exists(overridesFile))
                {
                    string noOverridesExistInfo = "The torneTec installation does not have a Matlab configuration file.";
                    SessionManagerLogging.WriteErrorLogEntry(this.GetType(), noOverridesExistInfo + " Method will throw an exception.");
                    throw new SessionManagerException(noOverridesExistInfo);
                }

                File.Copy(overridesFile, fullPathToXmlFile, overwriteExisting);
            }

            SessionManagerLogging.WriteInfoLogEntry(this.GetType(), "End.");
        }

        /// <summary>
        /// Looks up the set by root directory through the session manager and passes the result
        /// straight to the overload above, which skips a null set.
        /// </summary>
        internal void Export(string fullPathToXmlFile, string installationSetRoot, bool overwriteExisting)
        {
            this.Export(fullPathToXmlFile, this.SessionManager.GetInstallationSet(installationSetRoot), overwriteExisting);
        }

        #endregion
    }
}
