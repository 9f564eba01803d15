using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of SoftwarePageViewModel.
    /// </summary>
    public partial class SoftwarePageView : UserControl
    {
        public SoftwarePageView()
        {
            InitializeComponent();
        }
    }
}
