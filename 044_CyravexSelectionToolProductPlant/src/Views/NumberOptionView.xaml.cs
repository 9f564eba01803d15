using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of NumberOptionViewModel.
    /// </summary>
    public partial class NumberOptionView : UserControl
    {
        public NumberOptionView()
        {
            InitializeComponent();
        }
    }
}
