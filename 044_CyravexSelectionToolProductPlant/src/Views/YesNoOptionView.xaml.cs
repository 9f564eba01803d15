using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of YesNoOptionViewModel.
    /// </summary>
    public partial class YesNoOptionView : UserControl
    {
        public YesNoOptionView()
        {
            InitializeComponent();
        }
    }
}
