using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The panel options of the plant (PanelOptionsViewModel).
    /// </summary>
    public partial class PanelOptionsView : UserControl
    {
        public PanelOptionsView()
        {
            InitializeComponent();
        }
    }
}
