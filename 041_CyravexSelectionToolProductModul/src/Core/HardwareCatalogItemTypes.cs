namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Kind of an entry of the hardware catalog tree.
    /// </summary>
    public enum HardwareCatalogItemTypes
    {
        Folder,
        Rack,
        Module,
        Accessory,
        FailsafeModule,
        ForeignProduct,
        SmartFilter,
        GotoDc24Volt,
        SoftwareForHardware
    }
}
