using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Controls
{
    /// <summary>
    /// Canvas that never reports itself as hit, so mouse input and drag and drop reach the elements
    /// beneath it.
    /// </summary>
    internal class HitTestInvisibleCanvas : Canvas
    {
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Don't enable hit testing for the visual, to ensure mouse underneath the visual works, including the drag and drop from outside.
            return null;
        }
    }
}
