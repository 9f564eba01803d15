using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of RuntimeOptionViewModel.
    /// </summary>
    public partial class RuntimeOptionView : UserControl
    {
        public RuntimeOptionView()
        {
            InitializeComponent();
        }
    }
}
