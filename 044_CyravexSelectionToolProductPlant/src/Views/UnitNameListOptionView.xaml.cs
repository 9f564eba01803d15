using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of UnitNameListOptionViewModel.
    /// </summary>
    public partial class UnitNameListOptionView : UserControl
    {
        public UnitNameListOptionView()
        {
            InitializeComponent();
        }
    }
}
