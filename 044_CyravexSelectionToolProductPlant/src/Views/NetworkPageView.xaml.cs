using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of NetworkPageViewModel.
    /// </summary>
    public partial class NetworkPageView : UserControl
    {
        public NetworkPageView()
        {
            InitializeComponent();
        }
    }
}
