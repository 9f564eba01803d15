using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of SystemPageViewModel.
    /// </summary>
    public partial class SystemPageView : UserControl
    {
        public SystemPageView()
        {
            InitializeComponent();
        }
    }
}
