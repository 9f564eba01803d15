using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of ResultPageViewModel.
    /// </summary>
    public partial class ResultPageView : UserControl
    {
        public ResultPageView()
        {
            InitializeComponent();
        }
    }
}
