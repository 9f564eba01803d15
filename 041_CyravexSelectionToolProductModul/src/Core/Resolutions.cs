namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Resolutions of an exported graphic; each value is the resolution in DPI.
    /// </summary>
    public enum Resolutions
    {
        Normal = 96
    }
}
