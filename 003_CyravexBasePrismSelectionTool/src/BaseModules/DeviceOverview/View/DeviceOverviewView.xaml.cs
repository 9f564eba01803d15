using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.View
{
    /// <summary>
    /// Lists the devices of the overview, follows and sets the selected device and opens its
    /// configuration or properties.
    /// </summary>
    public partial class DeviceOverviewView : UserControl
    {
        public DeviceOverviewView()
        {
            InitializeComponent();
        }
    }
}
