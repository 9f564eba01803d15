namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
    /// <summary>
    /// A position on the configurator's canvas, given by its left and top distance.
    /// </summary>
    public struct GloablePosition
    {
        public GloablePosition(double left, double top)
        {
            Left = left;
            Top = top;
        }

        public double Left { get; }

        public double Top { get; }
    }
}
