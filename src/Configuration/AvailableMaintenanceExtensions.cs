namespace torneTec.SessionManager.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using torneTec.SessionManager;
    using torneTec.SessionManager.InstallationExtensions;

    #region "Type Extensions"

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailableMaintenanceExtensions
    {

        /// <remarks/>
        private List<Extension> _items;

        /// <remarks/>
        private System.DateTime _date;

        /// <remarks/>
        private bool dateFieldSpecified;

        /// <remarks/>
        private System.DateTime _lowerBoundary;

        /// <remarks/>
        private bool lowerBoundaryFieldSpecified;

        private static System.Xml.Serialization.XmlSerializer _serializer;

        /// <remarks/>
        public AvailableMaintenanceExtensions(torneTec.SessionManager.InstallationExtensions.Maintenance maintenance, InstallationsConfiguration installationsConfiguration) : this()
        {
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "Start.", ".ctor");
            SessionManagerLogging.WriteInfoLogEntry(GetType(), (installationsConfiguration == null? "All InstallationExtension items without successors are considered." : "Only those InstallationExtension items without successors are considered that are relevant for the specified InstallationsConfiguration."), ".ctor");
                
            if (maintenance.DateSpecified)
            {
                Date = maintenance.Date;
                DateSpecified = true;
            }

            if (maintenance.LowerBoundarySpecified)
            {
                LowerBoundary = maintenance.LowerBoundary;
                LowerBoundarySpecified = true;
            }

            List<Extension> extensions = new List<Extension>();
            if (installationsConfiguration != null)
            {
                foreach (torneTec.SessionManager.InstallationExtensions.Extension extension in maintenance.Item.Extension)
                {
                    try
                    {
                        Extension newExtension = new Extension(extension);
                        string strLog = "Extension with ID='" + newExtension.ID + "', DisplayName='" +
                                        newExtension.DisplayName + "' will be ignored.";

                        InstallationConfigurationInfo relevantInstallation =
                            installationsConfiguration.FindInstallation(newExtension.TargetInstallation.ID);
                        bool bExtensionHasRestrictions = false;

                        // determine those items that are relevant for this specific installation
                        // skip the installation if
                        //   - the installation for this extension does not exist on the user's system
                        //   - the installation is on the whitelist but configuration is to ignore it
                        if (relevantInstallation == null)
                        {
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), "No targetInstallation found for ID '" +
                                                             newExtension.TargetInstallation.ID + "'. " + strLog,
                                                             ".ctor");
                            continue;
                        }

                        if (relevantInstallation.ConfigurationSpecified && relevantInstallation.Configuration.IgnoreSpecified &&
                            relevantInstallation.Configuration.Ignore)
                        {
                            SessionManagerLogging.WriteInfoLogEntry(GetType(), "The targetInstallation with ID '" +
                                                             newExtension.TargetInstallation.ID +
                                                             "' exists but the property 'Configuration.Ignore' for this installation is set to true. " +
                                                             strLog, ".ctor");
                            continue;
                        }
                        // skip if extension does not apply to this installation
                        if (extension.TargetInstallation.ItemSpecified &&
                            extension.TargetInstallation.Item.Product.Any())
                        {
                            // the extension product ids which have a restriction
                            bool bHasProduct = false;
                            foreach (torneTec.SessionManager.InstallationExtensions.Product product in extension.TargetInstallation.Item.Product)
                            {
                                if (relevantInstallation.HasProduct(product.UniqueName))
                                {
                                    bHasProduct = true;
                                    break;
                                }
                            }

                            if (!bHasProduct)
                            {
                                SessionManagerLogging.WriteInfoLogEntry(GetType(),
                                    "The targetInstallation with ID '" + newExtension.TargetInstallation.ID +
                                    "' exists but it does not have any product to which the extension applies. " + strLog,
                                    ".ctor");
                                continue;
                            }
                        }

                        if (newExtension.RestrictionSpecified)
                        {
                            // prevent extensions from being overwritten that have restrictions which specify that a specific product or maintenance extension is required that is not installed
                            // prevent extensions from being overwritten that have restrictions which specify that a specific product or maintenance extension should not be present

                            // 1st LEVEL Restriction
                            if (newExtension.Restriction.InstallationsSpecified)
                            {
                                foreach (InstallationExtensions.InstallationRestriction restriction in newExtension.Restriction.Installations
                                    .Installation)
                                {
                                    bool bIsRequired = restriction.Restriction == Restriction.Required;
                                    bool bInstallationFound =
                                        installationsConfiguration.ContainsInstallation(restriction.ID);

                                    // if restriction is 'Required' but installation is not found or  
                                    // if restriction is 'Forbidden' but installation is found
                                    // the maintenance extension item should be ignored
                                    if ((bIsRequired && !bInstallationFound) || (!bIsRequired && bInstallationFound))
                                    {
                                        bExtensionHasRestrictions = true;
                                        SessionManagerLogging.WriteInfoLogEntry(GetType(), String.Format(
                                            "There is a conflict with the following restriction:  Installation '{0}' is {1}. {2}",
                                            restriction.ID, restriction.Restriction, strLog),
                                            ".ctor");
                                        break;
                                    }
                                }

                                if (bExtensionHasRestrictions)
                                {
                                    continue;
                                }
                            }

                            // 2. LEVEL Restriction
                            if (newExtension.Restriction.ProductsSpecified)
                            {
                                foreach (ProductRestriction restriction in newExtension.Restriction.Products.Product)
                                {
                                    ProductConfigurationInfo relevantProduct =
                                        relevantInstallation.FindProduct(restriction.UniqueName);
                                    if (relevantProduct == null)
                                    {
                                        if (restriction.Restriction == Restriction.Required)
                                        {
                                            bExtensionHasRestrictions = true;
                                            SessionManagerLogging.WriteInfoLogEntry(GetType(), String.Format(
                                                "There is a conflict with the following restriction:  Product with UniqueName '{0}' is {1}. {2}",
                                                restriction.UniqueName, restriction.Restriction, strLog),
                                                ".ctor");
                                            break;
                                        }

                                        if (restriction.Restriction == Restriction.Forbidden)
                                        {
                                            continue;
                                        }
                                    }

                                    Version versionOfRestriction = restriction.GetVersion();
                                    // the version value can only be null if it is not specified
                                    if (versionOfRestriction == null && restriction.Restriction == Restriction.Forbidden)
                                    {
                                        bExtensionHasRestrictions = true;
                                        SessionManagerLogging.WriteInfoLogEntry(GetType(), String.Format(
                                            "There is a conflict with the following restriction:  Product with UniqueName '{0}' is {1}. {2}",
                                            restriction.UniqueName, restriction.Restriction, strLog),
                                            ".ctor");
                                        break;
                                    }

                                    var versionOfProduct = relevantProduct.Configuration.GetVersion();

                                    if (versionOfRestriction != null)
                                    {
                                        // compare the version of the xml item with the version of the restriction item
                                        ComparisonOperator compareResult =
                                            versionOfProduct.Compare(versionOfRestriction);
                                        // ComparisonOperator = 'eq' when attribute missing
                                        ComparisonOperator op = (restriction.ComparisonOperatorSpecified
                                            ? restriction.ComparisonOperator
                                            : ComparisonOperator.eq);

                                        // if for example the restriction is 'Required' and
                                        // the version of the xml item is equal to the version of the restriction item
                                        if (
                                            !ExtensionMethods.IsRestrictionSatisfied(compareResult,
                                                restriction.Restriction, op))
                                        {
                                            bExtensionHasRestrictions = true;
                                            SessionManagerLogging.WriteInfoLogEntry(GetType(), String.Format(
                                                "There is a conflict with the following restriction:  Product '{0}' is '{1}' for version(s) '{2}' '{3}'. {4}",
                                                restriction.UniqueName, restriction.Restriction, op, versionOfRestriction,
                                                strLog), ".ctor");
                                            break;
                                        }
                                    }
                                }

                                if (bExtensionHasRestrictions)
                                {
                                    continue;

                                }
                            }

                            // 3. LEVEL Restriction
                            if (newExtension.Restriction.MaintenanceExtensionsSpecified)
                            {
                                foreach (MaintenanceExtensionRestriction restriction in newExtension.Restriction
                                    .MaintenanceExtensions.MaintenanceExtension)
                                {
                                    Version wantedVersion = ExtensionMethods.CreateVersion(restriction.MajorVersion,
                                        restriction.MinorVersion, restriction.MaintenanceVersion, restriction.BuildVersion);

                                    bool bFound = false;
                                    bool bNotRequiredVersionFound = false;
                                    foreach (ProductConfigurationInfo productConfigurationInfo in relevantInstallation
                                        .Configuration.Products)
                                    {
                                        if (bExtensionHasRestrictions)
                                        {
                                            break;
                                        }

                                        foreach (MaintenanceExtensionConfigurationInfo existingMaintenanceExtensions in
                                            productConfigurationInfo.Configuration.MaintenanceExtensions)
                                        {
                                            ComparisonOperator compareResult = ExtensionMethods.CreateVersion(
                                                    existingMaintenanceExtensions.MajorVersion,
                                                    existingMaintenanceExtensions.MinorVersion,
                                                    existingMaintenanceExtensions.MaintenanceVersion,
                                                    existingMaintenanceExtensions.BuildVersion)
                                                .Compare(wantedVersion);
                                            // ComparisonOperator = 'eq' when attribute missing
                                            ComparisonOperator op = (restriction.ComparisonOperatorSpecified
                                                ? restriction.ComparisonOperator
                                                : ComparisonOperator.eq);

                                            // if for example the restriction is 'Required' and
                                            // the version of the xml item is equal to the version of the restriction item
                                            if (ExtensionMethods.IsRestrictionSatisfied(compareResult,
                                                restriction.Restriction, op))
                                            {
                                                bFound = true;
                                            }
                                            else
                                            {
                                                bNotRequiredVersionFound = true;
                                            }
                                        }
                                    }

                                    // ignore extension if the restriction is 'Forbidden' but a conflicting version was found
                                    // ignore extension if the restriction is 'Required' but no matching version was found
                                    if ((restriction.Restriction == Restriction.Forbidden && bNotRequiredVersionFound) ||
                                        (restriction.Restriction == Restriction.Required && !bFound))
                                    {
                                        bExtensionHasRestrictions = true;
                                        ComparisonOperator op = (restriction.ComparisonOperatorSpecified
                                            ? restriction.ComparisonOperator
                                            : ComparisonOperator.eq);
                                        SessionManagerLogging.WriteInfoLogEntry(GetType(), String.Format(
                                            "There is a conflict with the following restriction:  MaintenanceExtension is '{0}' for version(s) '{1}' '{2}'. {3}",
                                            restriction.Restriction, op, wantedVersion, strLog), ".ctor");
                                        break;
                                    }
                                }

                                if (bExtensionHasRestrictions)
                                {
                                    continue;
                                }
                            }
                        }
                        extensions.Add(newExtension);
                    }
                    catch (Exception ex)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                            "Current Extension will be ignored.", ex, ".ctor");
                    }
                }
            }
            // if no user specific installations configuration was specified
            else
            {
                foreach (var extension in maintenance.Item.Extension)
                {
                    try
                    {
                        extensions.Add(new Extension(extension));
                    }
                    catch (Exception ex)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                            "Current Extension will be ignored.", ex, ".ctor");
                    }
                }
            }

            // only load extensions with no newer version available
            foreach (var installationGroup in extensions.GroupBy(item => item.TargetInstallation.ID))
            {
                var extensionChains = ExtensionMethods.GetExtensionChains(installationGroup.ToList());

                foreach (var itemsOfChain in extensionChains)
                {
                    try
                    {
                        // items are not ordered regardless of version
                        itemsOfChain.Sort((extension1, extension2) =>
                       {
                           return extension1.GetVersion().CompareTo(extension2.GetVersion());
                       });

                        // collects the extensions (which are not yet within the items list) with the highest version. 
                        var latestLoadableExtensions=new 
                        {
                            ExecutableExtension = (Extension)null,
                            NotExecutableExtension = (Extension)null
                        };

                        for (int i = 0; i < itemsOfChain.Count; i++)
                        {
                            var tmpExtension = itemsOfChain[i];
                            if (Items.Contains(tmpExtension))
                            {
                                // skip those extensions that have already been added to the list
                                // this case is very rare, though it can occur
                                continue;
                            }

                            if (tmpExtension.SMSRequired && 
                                (latestLoadableExtensions.ExecutableExtension == null || latestLoadableExtensions.ExecutableExtension.GetVersion() < tmpExtension.GetVersion()))
                            {
                                latestLoadableExtensions = new { ExecutableExtension = tmpExtension, latestLoadableExtensions.NotExecutableExtension };
                            }

                            if (!tmpExtension.SMSRequired && 
                                (latestLoadableExtensions.NotExecutableExtension == null || latestLoadableExtensions.NotExecutableExtension.GetVersion() < tmpExtension.GetVersion()))
                            {
                                latestLoadableExtensions = new { latestLoadableExtensions.ExecutableExtension, NotExecutableExtension = tmpExtension };
                            }
                            
                        }
                        if (latestLoadableExtensions.ExecutableExtension != null && latestLoadableExtensions.NotExecutableExtension != null)
                        {
                            var greaterExtension = latestLoadableExtensions.ExecutableExtension;
                            var smallerExtension = latestLoadableExtensions.NotExecutableExtension;
                            if (greaterExtension.GetVersion() < smallerExtension.GetVersion())
                            {
                                greaterExtension = latestLoadableExtensions.NotExecutableExtension;
                                smallerExtension = latestLoadableExtensions.ExecutableExtension;
                            }

                            if (AddExtensionToList(greaterExtension, installationsConfiguration))
                            {
                                AddExtensionToList(smallerExtension, installationsConfiguration);
                            }
                            else
                            {
                                SessionManagerLogging.WriteInfoLogEntry(GetType(), "Extension with ID='" + smallerExtension.ID + "', DisplayName='" +
                                smallerExtension.DisplayName + "' will be ignored. TargetInstallation with ID '"
                                + smallerExtension.TargetInstallation.ID + "' already has installed the extension '"
                                + greaterExtension.DisplayName + "' which has a higher version.", ".ctor");
                            }
                        }
                        else if (latestLoadableExtensions.ExecutableExtension != null)
                        {
                            AddExtensionToList(latestLoadableExtensions.ExecutableExtension, installationsConfiguration);
                        }
                        else if (latestLoadableExtensions.NotExecutableExtension != null)
                        {
                            AddExtensionToList(latestLoadableExtensions.NotExecutableExtension, installationsConfiguration);
                        }
                    }
                    catch (Exception ex)
                    {
                        SessionManagerLogging.WriteExceptionLogEntry(GetType(), true,
                            "An error occurred while filtering out the non-relevant extensions. Maybe the result is not as expected.", ex,
                            ".ctor");
                    }
                }

            }

            string strExtensions = "This newly created AvailableMaintenanceExtensions object contains the following Extension objects: ";
            foreach (Extension extension in Items)
            {
                strExtensions += " '" + extension.DisplayName + "',";
            }

            SessionManagerLogging.WriteInfoLogEntry(strExtensions);
            SessionManagerLogging.WriteInfoLogEntry(GetType(), "End.", ".ctor");
        }

        private bool AddExtensionToList(Extension extension, InstallationsConfiguration installationsConfiguration)
        {
            bool bFilter = true;
            // user filter is active
            if (installationsConfiguration != null 
                // if this extension has already been installed
                && installationsConfiguration.FindInstallation(extension.TargetInstallation.ID).HasExtension(extension.GetVersion()))
            {
                SessionManagerLogging.WriteInfoLogEntry(GetType(),
                    "Extension with ID='" + extension.ID + "', DisplayName='" + extension.DisplayName +
                    "' will be ignored. TargetInstallation with ID '" + extension.TargetInstallation.ID +
                    "' already has installed this extension.", nameof(AddExtensionToList));
                bFilter = false;
            }

            if (bFilter)
            {
                Items.Add(extension);
            }

            return bFilter;
        }

        /// <remarks/>
        public AvailableMaintenanceExtensions()
        {
            _items = new List<Extension>();
        }

        /// <remarks/>
        /// <remarks/>
        [XmlElement("MaintenanceExtension")]
        public List<Extension> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public System.DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool DateSpecified
        {
            get
            {
                return dateFieldSpecified;
            }
            set
            {
                dateFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttribute()]
        public System.DateTime LowerBoundary
        {
            get
            {
                return _lowerBoundary;
            }
            set
            {
                _lowerBoundary = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool LowerBoundarySpecified
        {
            get
            {
                return lowerBoundaryFieldSpecified;
            }
            set
            {
                lowerBoundaryFieldSpecified = value;
            }
        }

        private static System.Xml.Serialization.XmlSerializer SerializerXML
        {
            get
            {
                if ((_serializer == null))
                {
                    _serializer = new System.Xml.Serialization.XmlSerializerFactory().CreateSerializer(typeof(AvailableMaintenanceExtensions));
                }
                return _serializer;
            }
        }

        [XmlIgnoreAttribute()]
        public bool ItemsSpecified
        {
            get
            {
                return !object.Equals(this._items, null);
            }
        }

        public virtual string Serialize()
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.IndentChars = "  ";
                XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlSettings);
                SerializerXML.Serialize(xmlWriter, this);
                memoryStream.Seek(0, SeekOrigin.Begin);
                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if ((streamReader != null))
                {
                    streamReader.Dispose();
                }
                if ((memoryStream != null))
                {
                    memoryStream.Dispose();
                }
            }
        }

        public static bool Deserialize(string input, out AvailableMaintenanceExtensions obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = Deserialize(input);
                return true;
            }
            catch (System.Exception e)
            {
                exception = e;
                return false;
            }
        }

        public static bool Deserialize(string input, out AvailableMaintenanceExtensions obj)
        {
            System.Exception exception = null;
            return Deserialize(input, out obj, out exception);
        }

        public static AvailableMaintenanceExtensions Deserialize(string input)
        {
            System.IO.StringReader stringReader = null;
            try
            {
                stringReader = new System.IO.StringReader(input);
                return ((AvailableMaintenanceExtensions)(SerializerXML.Deserialize(System.Xml.XmlReader.Create(stringReader))));
            }
            finally
            {
                if ((stringReader != null))
                {
                    stringReader.Dispose();
                }
            }
        }

        public static AvailableMaintenanceExtensions Deserialize(System.IO.Stream s)
        {
            return ((AvailableMaintenanceExtensions)(SerializerXML.Deserialize(s)));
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
            System.IO.StreamWriter sw = null;
            try
            {
                string xmlString = Serialize();
                System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
                sw = xmlFile.CreateText();
                sw.WriteLine(xmlString);
                sw.Close();
            }
            finally
            {
                if ((sw != null))
                {
                    sw.Dispose();
                }
            }
        }

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out AvailableMaintenanceExtensions obj, out System.Exception exception)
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

        public static bool LoadFromFileWithoutSchemaValidation(string fileName, out AvailableMaintenanceExtensions obj)
        {
            System.Exception exception = null;
            return LoadFromFileWithoutSchemaValidation(fileName, out obj, out exception);
        }

        public static AvailableMaintenanceExtensions LoadFromFileWithoutSchemaValidation(string fileName)
        {
            System.IO.FileStream file = null;
            System.IO.StreamReader sr = null;
            try
            {
                file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                sr = new System.IO.StreamReader(file);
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
    #endregion
}
