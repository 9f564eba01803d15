/*
 * Defines the string names that identify application modules, plus an iterator over the
 * software-connection modules. Every value equals its identifier except EnvironmentDebugger, whose
 * value contains a hyphen. AppModuleTypes.GetConfigurators yields a hand-picked subset of these
 * constants, so adding a constant here changes neither that list nor
 * GetSoftwareConnectionModuleNames.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool
{

    /// <summary>
    /// As const fields, the values are copied into referencing assemblies at compile time, so
    /// changing a value requires rebuilding those assemblies.
    /// </summary>
    public static class ModuleNames
    {
        public const string AboutLicense = "AboutLicense";
        public const string ArticleSelector = "ArticleSelector";
        /// <summary>
        /// Assistent, AssistentPortal and ConfigurationWizardAssistent are distinct strings. Of the
        /// wizard and assistant names, only ConfigurationWizard is yielded by
        /// AppModuleTypes.GetConfigurators.
        /// </summary>
        public const string Assistent = "Assistent";
        public const string AssistentPortal = "AssistentPortal";
        public const string ConfigurationWizard = "ConfigurationWizard";
        public const string ConfigurationWizardAssistent = "ConfigurationWizardAssistent";
        public const string ContainerModule = "ContainerModule";
        public const string DeviceCreationWizardDialogFrame = "DeviceCreationWizardDialogFrame";
        public const string DeviceCreator = "DeviceCreator";
        public const string DeviceFamilySelector = "DeviceFamilySelector";
        public const string DeviceOverview = "DeviceOverview";
        public const string DeviceTypeSelector = "DeviceTypeSelector";
        public const string DirectDeviceCreator = "DirectDeviceCreator";
        public const string EditionsManager = "EditionsManager";
        public const string DeviceImportModule = "DeviceImportModule";
        public const string EmptyAppModule = "EmptyAppModule";
        public const string Feedback = "Feedback";
        public const string Help = "Help";
        public const string HwConfigAccessoryImport = "HwConfigAccessoryImport";
        public const string HwConfigMasterSelector = "HwConfigMasterSelector";
        public const string HwConfigIntegrationEngineeringSystem = "HwConfigIntegrationEngineeringSystem";
        /// <summary>
        /// IdentConfigurator, IwlanConfigurator and IpcConfigurator are all yielded by
        /// GetConfigurators, though not in this declaration order.
        /// </summary>
        public const string IdentConfigurator = "IdentConfigurator";
        public const string IwlanConfigurator = "IwlanConfigurator";
        public const string IpcConfigurator = "IpcConfigurator";
        public const string Limits = "Limits";
        /// <summary>
        /// Neither LogicalNetworkConfigurator nor LogicalNetworkConfigurator2 is in
        /// GetConfigurators despite the suffix, because membership there is by explicit listing,
        /// not by name.
        /// </summary>
        public const string LogicalNetworkConfigurator = "LogicalNetworkConfigurator";
        public const string LogicalNetworkConfigurator2 = "LogicalNetworkConfigurator2";
        public const string MlfbConverter = "MlfbConverter";
        public const string MigrationWizard = "MigrationWizard";
        /// <summary>
        /// This is the first name GetConfigurators yields.
        /// </summary>
        public const string ModularDeviceConfigurator = "ModularDeviceConfigurator";
        public const string NetworkingViewer = "NetworkingViewer";
        public const string NewsCenter = "NewsCenter";
        public const string OrderList = "OrderList";
        public const string OtherDeviceConfigurator = "OtherDeviceConfigurator";
        public const string PlantConfigurator = "PlantConfigurator";
        /// <summary>
        /// SiriusPlantConfigurator and SitopAccessoryConfigurator are the last two names
        /// GetConfigurators yields.
        /// </summary>
        public const string SiriusPlantConfigurator = "SiriusPlantConfigurator";
        public const string SitopAccessoryConfigurator = "SitopAccessoryConfigurator";
        public const string PortalStartModule = "PortalStartModule";
        public const string PotentialDistribution = "PotentialDistribution";
        public const string PrintDialog = "PrintDialog";
        public const string ProductSearch = "ProductSearch";
        public const string ProjectDeviceProperties = "ProjectDeviceProperties";
        public const string ProjectRestorer = "ProjectRestorer";
        public const string SendMailViewer = "SendMailViewer";
        public const string Settings = "Settings";
        public const string SolutionLoadSave = "SolutionLoadSave";
        public const string StartupLicense = "StartupLicense";
        /// <summary>
        /// PhysicalNetworkConfigurator and Dc24VoltConfigurator, like the logical-network names,
        /// are not yielded by GetConfigurators.
        /// </summary>
        public const string PhysicalNetworkConfigurator = "PhysicalNetworkConfigurator";
        public const string SizerConfigurator = "SizerConfigurator";
        public const string ExistingDeviceSelector = "ExistingDeviceSelector";
        public const string Dc24VoltConfigurator = "Dc24VoltConfigurator";
        public const string MlfbStatistic = "MlfbStatistic";
        public const string HwConfigExportForeignProduct = "HwConfigExportForeignProduct";
        /// <summary>
        /// WlanDistanceCalculator has no Configurator suffix, yet GetConfigurators yields it.
        /// </summary>
        public const string WlanDistanceCalculator = "WlanDistanceCalculator";
        public const string MigrateMlfbsWizard = "MigrateMlfbsWizard";
        /// <summary>
        /// GetConfigurators yields SitopConfigurator eleventh, while SitopAccessoryConfigurator,
        /// declared earlier, comes at the very end of that sequence.
        /// </summary>
        public const string SitopConfigurator = "SitopConfigurator";
        public const string FieldPgStarterKitConfigurator  = "FieldPgStarterKitConfigurator";
        public const string SimaticNetSoftwareConfigurator = "SimaticNetSoftwareConfigurator";
        /// <summary>
        /// This is the only value that differs from its identifier: it contains a hyphen, so
        /// nameof(EnvironmentDebugger) gives a different string.
        /// </summary>
        public const string EnvironmentDebugger = "Environment-Debugger";
        public const string MallProductsConfigurator = "MallProductsConfigurator";
        /// <summary>
        /// This string is separate from MallProductsConfigurator, and only the latter is yielded by
        /// GetConfigurators.
        /// </summary>
        public const string ProductsConfigurator = "ProductsConfigurator";
        public const string PanelControlConfigurator = "PanelControlConfigurator";
        /// <summary>
        /// TelecontrolConfigurator and RemoteNetworksConfigurator are yielded consecutively by
        /// GetConfigurators, in this same order.
        /// </summary>
        public const string TelecontrolConfigurator = "TelecontrolConfigurator";
        public const string RemoteNetworksConfigurator = "RemoteNetworksConfigurator";
        public const string SiriusConfigurator = "SiriusConfigurator";
        /// <summary>
        /// SiriusOverview is not in GetConfigurators, whereas SiriusConfigurator just above it is.
        /// </summary>
        public const string SiriusOverview = "SiriusOverview";
        public const string NewDevice = "NewDevice";
        public const string CompetitorMigrator = "CompetitorMigrator";
        public const string Options = "Options";
        public const string Projects = "Projects";
        public const string RuntimeOptions = "RuntimeOptions";
        public const string TiaPortalOpenness = "TiaPortalOpenness";

        /// <summary>
        /// Module-Name for the AutomationSoftwareConnections-Module
        /// </summary>
        public const string AutomationSoftwareConnections = "AutomationSoftwareConnections";

        /// <summary>
        /// Module-Name for the EngineeringSoftwareConnections-Module
        /// </summary>
        public const string EngineeringSoftwareConnections = "EngineeringSoftwareConnections";

        /// <summary>
        /// Module-Name for the SinemaRemoteConnectModule
        /// </summary>
        public const string SinemaRemoteConnect = "SinemaRemoteConnect";

        /// <summary>
        /// Module-Name for the GeneralConnections-Module
        /// </summary>
        public const string GeneralConnections = "GeneralConnections";

        /// <summary>
        /// Module-Name for the RuntimeSoftwareConnections-Module
        /// </summary>
        public const string RuntimeSoftwareConnections = "RuntimeSoftwareConnections";

        /// <summary>
        /// Module-Name for the FieldPg-Module
        /// </summary>
        public const string FieldPg = "FieldPg";
        /// <summary>
        /// Module-Name for the UserSelectionAssistant-Module
        /// </summary>
        public const string UserSelectionAssistant = "UserSelectionAssistant";

        /// <summary>
        /// Returns a list of all available software-connection modules
        /// </summary>
        public static IEnumerable<string> GetSoftwareConnectionModuleNames()
        {
            // Yields these four names in this order on every enumeration. GeneralConnections and
            // SinemaRemoteConnect, declared above, are not included, so callers iterating this
            // sequence never see them.
            yield return AutomationSoftwareConnections;
            yield return EngineeringSoftwareConnections;
            yield return RuntimeSoftwareConnections;
            yield return FieldPg;
        }
    }
}
