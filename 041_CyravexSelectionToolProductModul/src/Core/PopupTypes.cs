namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Popups the configurator opens through ConfiguratorLayoutHelper; PopupManagerViewModel builds one view model per type.
    /// </summary>
    public enum PopupTypes
    {
        AccessoriesChooser,
        ArticleMultiplier,
        CatalogGraphic,
        ConfigurationOptionEditor,
        Error,
        GraphicExport,
        IoLinkEditor,
        PanelControlConfigurator,
        PinAssignment,
        PreAccessoriesInfo,
        Search,
        SimpleInfo,
        SlaveEditor,
        SmartFilter,
        SoftwareForHardware,
        TechnicalCompare
    }
}
