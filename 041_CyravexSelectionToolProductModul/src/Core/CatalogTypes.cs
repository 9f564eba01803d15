namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Catalog type of a device: a Fix catalog is built once, a NonFix catalog depends on the selected slots.
    /// </summary>
    public enum CatalogTypes
    {
        Fix,
        NonFix
    }
}
