using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    /// <summary>
    /// The stretch between the two participants of the WLAN distance (GraphicViewModel): participants, antennas and stretch.
    /// </summary>
    public partial class GraphicView : UserControl
    {
        public GraphicView()
        {
            InitializeComponent();
        }
    }
}
