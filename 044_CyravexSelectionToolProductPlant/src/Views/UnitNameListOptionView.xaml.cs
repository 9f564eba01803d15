using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The choice of a unit by name (UnitNameListOptionViewModel).
    /// </summary>
    public partial class UnitNameListOptionView : UserControl
    {
        public UnitNameListOptionView()
        {
            InitializeComponent();
        }
    }
}
