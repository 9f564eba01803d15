using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The network page of the plant configurator (NetworkPageViewModel): its addresses.
    /// </summary>
    public partial class NetworkPageView : UserControl
    {
        public NetworkPageView()
        {
            InitializeComponent();
        }
    }
}
