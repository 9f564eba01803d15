using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// An AS-Interface unit of the plant (AsiUnitViewModel): its name and the unit it connects to.
    /// </summary>
    public partial class AsiUnitView : UserControl
    {
        public AsiUnitView()
        {
            InitializeComponent();
        }
    }
}
