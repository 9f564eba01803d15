namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// Which free 24 V consumer interfaces a power supply connects to its network: only 1L, only
    /// 2L, or both (All, AlwaysConnect).
    /// </summary>
    public enum ConnectModes
    {
        All,
        AlwaysConnect,
        Dc24Volt1L,
        Dc24Volt2L
    }
}
