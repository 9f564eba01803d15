using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of WinCcViewModel.
    /// </summary>
    public partial class WinCcView : UserControl
    {
        public WinCcView()
        {
            InitializeComponent();
        }
    }
}
