using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    /// <summary>
    /// Draws the graphic of a simple graphic area; used for its export.
    /// </summary>
    public partial class SimpleGraphicView : UserControl
    {
        public SimpleGraphicView()
        {
            InitializeComponent();
        }
    }
}
