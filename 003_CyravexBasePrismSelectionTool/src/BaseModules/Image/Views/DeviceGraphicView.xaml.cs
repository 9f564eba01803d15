using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Views
{
    /// <summary>
    /// Draws the graphic of a device area; used for its export.
    /// </summary>
    public partial class DeviceGraphicView : UserControl
    {
        public DeviceGraphicView()
        {
            InitializeComponent();
        }
    }
}
