namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// The kinds of network view the configurator shows; Device is the device-centred view, in
    /// which a device's IO controller can be chosen.
    /// </summary>
    public enum ConfiguratorTypes
    {
        Logical,
        Physical,
        Dc24Volt,
        Device
    }
}
