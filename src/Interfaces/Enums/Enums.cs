namespace torneTec.SessionManager.Interfaces.Enums
{
    /// <summary>
    /// The kind of an installation set, read by name from the UniqueName of its
    /// InstallationSetInstance.xml.
    /// </summary>
    public enum InstallationSetKind
    {
        None,
        Other,
        AM,
        AMDocu,
        AMExample,
        AutoSAR,
        AutoSARClassic,
        AutoSARService,
        AutomationDesk,
        AutomationDeskSDK,
        BfuBlockset,
        BindingsCLR20,
        BindingsCLR40,
        CodeGeneratorForModularModels,
        CommandLineTools,
        ConfigurationDesk,
        ConfigurationDeskImplementation,
        ConfigurationDeskSDK,
        ControlDesk,
        ControlDeskAutomation,
        ControlDeskNext,
        DsPlatformStudio,
        HILIO,
        HostPc,
        LibrariesCpp,
        LibrariesMatlab,
        LibrariesMatlabSim,
        MASTER_AUTOMATIONBROKER,
        MluLM2M,
        ModelCompare,
        ModelDeskAutomation,
        MotionDeskAutomation,
        PHSAccess,
        PRODUCT_DS6001CURRENTSETUP,
        PhsAutomation,
        PhsStandard,
        PluginFramework,
        PythonExtension,
        RCP,
        RCPAndHIL,
        RCPAutomation,
        RCP_with_DOORS,
        RCPandHILONLY,
        ScalExe,
        SimulationHardware,
        SimulationTechnology,
        Synect,
        SystemLinkServer,
        TargetLink,
        TargetLinkNoMathLib,
        TornetecNext,
        TwinCAT3Interface,
        VehicleComponentDescription,
        VeosAutomation
    }

    /// <summary>
    /// The platform of an installation; each value has one name per reader.
    /// </summary>
    public enum PlatformType
    {
        Platform32 = 0,
        PC32Bit = Platform32,
        StandardPlatform = Platform32,
        Platform64 = 1,
        PC64Bit = Platform64,
        RTPlatform = Platform64
    }

    /// <summary>
    /// The MATLAB platforms an installation supports; each value has one name per reader.
    /// </summary>
    public enum MlPlatformSupport
    {
        NONE = 0,
        ML32ONLYMERGED = 1,
        Only32BitCompatible = ML32ONLYMERGED,
        MLX64ANDX86MERGED = 2,
        BothPlatforms = MLX64ANDX86MERGED,
        Both = MLX64ANDX86MERGED,
        ML32ONLYSEPARATETARGETFILES = 3,
        PlatformDependent = ML32ONLYSEPARATETARGETFILES,
        X64ONLY = 4,
        Only64BitCompatible = X64ONLY
    }

    public enum ExtensionKind
    {
        Undefined,
        Patch,
        Hotfix,
        ServicePack,
        AddOn
    }

    /// <summary>
    /// The state of an encrypted archive as the decryption library reports it.
    /// </summary>
    public enum EncryptedArchiveState
    {
        Unknown,
        NotExtracted,
        Extracted
    }

    /// <summary>
    /// The installation types handed out through the API; several kinds share one type.
    /// </summary>
    public enum ApiInstallationType
    {
        Undefined,
        Other,
        AM,
        AMDocu,
        AMExample,
        AutoSar,
        AutoSarService,
        AutomationDesk,
        AutomationDeskSDK,
        BfuBlockset,
        BindingsClr40,
        CodeGeneratorForModularModels,
        CommandLineTools,
        ConfigurationDesk,
        ConfigurationDeskSDK,
        LibrariesCpp,
        LibrariesMatlab,
        LibrariesMatlabSim,
        MlulM2m,
        ModelCompare,
        MotionDeskAutomation,
        PhsAccess,
        PhsStandard,
        PluginFramework,
        PythonExtension,
        RCPAndHIL,
        RCPandHILONLY,
        ScalExe,
        SimulationTechnology,
        Synect,
        SystemLinkServer,
        TargetLink,
        TargetLinkNoMathLib,
        TwinCat3Interface,
        VehicleComponentDescription
    }
}
