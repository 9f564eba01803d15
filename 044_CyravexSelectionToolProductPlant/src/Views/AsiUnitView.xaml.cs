using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of AsiUnitViewModel.
    /// </summary>
    public partial class AsiUnitView : UserControl
    {
        public AsiUnitView()
        {
            InitializeComponent();
        }
    }
}
