using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of TextOptionViewModel.
    /// </summary>
    public partial class TextOptionView : UserControl
    {
        public TextOptionView()
        {
            InitializeComponent();
        }
    }
}
