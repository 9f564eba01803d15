/*
 * Holds string constants used as module identifiers, so code can refer to a module through one
 * shared constant instead of repeating the literal.
 */
namespace IpcPromotionTool.Base.IpcPromotionTool
{
    public static class ModuleNames
    {
        public const string IpcConfigurator = "IpcConfigurator";
        public const string StatusModule = "StatusModule";
        public const string Feedback = "Feedback";
        public const string DeploymentModule = "DeploymentModule";
        public const string DeviceOverview = "DeviceOverview";
        public const string ProjectDeviceProperties = "ProjectDeviceProperties";
        /// <summary>
        /// Some values differ from their constant names: StartModule holds Welcome,
        /// ChangeSetCheckerModule holds ChangeSetChecker, and OrderListModule holds OrderList.
        /// </summary>
        public const string StartModule = "Welcome";
        public const string Preview = "Preview";
        public const string RegionalPriceDiscounts = "RegionalPriceDiscounts";
        public const string ProductDataModule = "ProductDataModule";
        public const string PriceManagerModule = "PriceManagerModule";
        public const string LocalProductionModule = "LocalProductionModule";
        public const string AppPropertiesModule = "AppPropertiesModule";
        public const string AppInformationModule = "AppInformationModule";
        public const string TextManagerModule = "TextManagerModule";
        public const string LoadSaveModule = "LoadSaveModule";
        public const string ArticleSelector = "ArticleSelector";
        public const string ToolbarModule = "ToolbarModule";
        public const string StartModuleHeader = "StartModuleHeader";
        public const string ChangeSetCheckerModule = "ChangeSetChecker";
        public const string OrderListModule = "OrderList";
        public const string DeltaCompareModule = "DeltaCompareModule";
    }
}
