using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of PanelOptionsViewModel.
    /// </summary>
    public partial class PanelOptionsView : UserControl
    {
        public PanelOptionsView()
        {
            InitializeComponent();
        }
    }
}
