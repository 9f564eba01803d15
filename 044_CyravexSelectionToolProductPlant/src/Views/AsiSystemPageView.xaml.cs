using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of AsiSystemPageViewModel.
    /// </summary>
    public partial class AsiSystemPageView : UserControl
    {
        public AsiSystemPageView()
        {
            InitializeComponent();
        }
    }
}
