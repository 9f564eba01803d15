namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Dc24VoltDetails.ViewModels
{
    /// <summary>
    /// The supply circuits the 24 V details table shows: the 1L (electronics) and 2L (load)
    /// supply, and the load circuit of ET200 AL modules.
    /// </summary>
    internal enum Circuits
    {
        Unknown,
        Circuit1L,
        Circuit2L,
        CircuitEt200Al
    }
}
