using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    /// <summary>
    /// Draws the graphic of a rack area; used for its export.
    /// </summary>
    public partial class RackGraphicView : UserControl
    {
        public RackGraphicView()
        {
            InitializeComponent();
        }
    }
}
