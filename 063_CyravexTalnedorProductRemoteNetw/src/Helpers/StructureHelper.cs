namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers
{
    using Graph;
    using Talnedor.Base.UserSelection.Engine.Attributes;
    using Talnedor.Base.UserSelection.Engine.Helper;
    using Talnedor.Base.UserSelection.Engine.Model;
    using Business.SelectionTool;
    using Talnedor.Base.UserSelection.Engine;

    public static class StructureHelper
    {
        /// <summary>
        ///     Gets the gsm produkt units list.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the list.
        /// </returns>
        public static UserSelectionConfiguratorList GeSinemaProductUnitsList(IGraph model) =>
            UserSelectionStructureHelper.GetListOnPage(model, "System", "SinemaProductUnits");

        /// <summary>
        ///     Gets the accessories list.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="row">
        ///     The row.
        /// </param>
        /// <returns>
        ///     the list.
        /// </returns>
        public static UserSelectionConfiguratorList GetAccessoriesList(IGraph model, UserSelectionConfiguratorListElement row) =>
            UserSelectionStructureHelper.GetChildList(model, row, "Accessories");

        /// <summary>
        ///     Gets the accessory enabled option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="element">
        ///     The element.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalBool GetAccessoryEnabledOption(IGraph model, UserSelectionConfiguratorListElement element) =>
            UserSelectionStructureHelper.GetChildBool(model, element, "Enabled");

        /// <summary>
        ///     Gets the accessory mlfb option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetAccessoryMlfbOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "AccessoryMlfb");

        /// <summary>
        ///     Gets the accessory mlfb option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetAccessoryMlfbOption(IGraph model) =>
           UserSelectionStructureHelper.GetStringOnPage(model, "System", "AccessoryMlfb");

        /// <summary>
        ///     Gets the accessory ordered option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="element">
        ///     The element.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalBool GetAccessoryOrderedOption(IGraph model, UserSelectionConfiguratorListElement element) =>
            UserSelectionStructureHelper.GetChildBool(model, element, "Ordered");

        /// <summary>
        ///     Gets the antenna accessories accessories option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="parent">
        ///     The parent.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorList GetAntennaAccessoriesAccessoriesOption(IGraph model, UserSelectionConfiguratorComposition parent) =>
            (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetChild(model, parent, "UnitAccessories");

        /// <summary>
        ///     Gets the antenna accessories mlfb options.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the options.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaAccessoriesMlfbOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "UnitMlfb");

        /// <summary>
        ///     Gets the antenna accessories unit factor option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalInt GetAntennaAccessoriesUnitFactorOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildInt(model, articleRow, "UnitFactor");

        /// <summary>
        ///     Gets the antenna accessories unit list.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="row">
        ///     The row.
        /// </param>
        /// <returns>
        ///     the list.
        /// </returns>
        public static UserSelectionConfiguratorList GetAntennaAccessoriesUnitList(IGraph model, UserSelectionConfiguratorListElement row) =>
            UserSelectionStructureHelper.GetChildList(model, row, "AntennaAccessories");

        /// <summary>
        ///     Gets the antenna accessory mlfb option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="accessoryElement">
        ///     The accessory element.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaAccessoryMlfbOption(IGraph model, UserSelectionConfiguratorListElement accessoryElement) =>
            UserSelectionStructureHelper.GetChildString(model, accessoryElement, "AccessoryMlfb");

        /// <summary>
        ///     Gets the connection option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetConnectionOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "Connection");

        /// <summary>
        ///     Gets the data transmission option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetDataTransmissionOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "DataTransmission");

        /// <summary>
        ///     Gets the device option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetDeviceOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "Device");

        /// <summary>
        ///     Gets the need gsm platform option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="row">
        ///     The row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedSinemaPlatformOption(IGraph model, UserSelectionConfiguratorListElement row) =>
            UserSelectionStructureHelper.GetChildBool(model, row, "NeedSinemaPlatform");

        /// <summary>
        ///     Gets the network units list.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the list.
        /// </returns>
        public static UserSelectionConfiguratorList GetNetworkUnitsList(IGraph model) => 
            UserSelectionStructureHelper.GetListOnPage(model, "Networks", "NetworksUnits");

        /// <summary>
        ///     Gets the page.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="pageName">
        ///     Name of the page.
        /// </param>
        /// <returns>
        ///     the page.
        /// </returns>
        public static UserSelectionConfiguratorComposition GetPage(IGraph model, string pageName) =>
            UserSelectionStructureHelper.GetPage(model, pageName);

        /// <summary>
        ///     Gets the remote networks option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetRemoteNetworksOption(IGraph model) =>
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "RemoteNetworks");

        /// <summary>
        ///     Gets the remote networks type option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetRemoteNetworksTypeOption(IGraph model) =>
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "RemoteNetworksType");

        /// <summary>
        ///     Gets the gsm unit factor option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalInt GetSinemaUnitFactorOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildInt(model, articleRow, "UnitFactor");

        /// <summary>
        ///     Gets the gsm unit products option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetSinemaUnitProductsOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "UnitProducts");

        /// <summary>
        ///     Gets the gsm unit factor option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalInt GetUnitFactorOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildInt(model, articleRow, "UnitFactor");

        /// <summary>
        ///     Gets the gsm unit name option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <param name="articleRow">
        ///     The article row.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalString GetUnitNameOption(IGraph model, UserSelectionConfiguratorListElement articleRow) =>
            UserSelectionStructureHelper.GetChildString(model, articleRow, "UnitName");

        /// <summary>
        ///     Gets the vpn exceeded option.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     the option.
        /// </returns>
        public static UserSelectionConfiguratorOptionalBool GetVpnExceededOption(IGraph model) =>
            UserSelectionStructureHelper.GetBoolOnPage(model, "Networks", "VpnExceeded");
    }
}
