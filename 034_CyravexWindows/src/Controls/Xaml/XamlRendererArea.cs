namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// A drawn rectangle of the renderer that answers a right-click with the context menu of its
    /// <see cref="ActionXamlRenderer"/> (null when no context is bound to it).
    /// </summary>
    public class XamlRendererArea
    {
        public IActionXamlRenderer ActionXamlRenderer { get; set; }

        public double StartX { get; set; }

        public double StartY { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
