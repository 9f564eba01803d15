using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The runtime options of the plant (RuntimeOptionViewModel).
    /// </summary>
    public partial class RuntimeOptionView : UserControl
    {
        public RuntimeOptionView()
        {
            InitializeComponent();
        }
    }
}
