using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// A yes/no option of a user selection (YesNoOptionViewModel).
    /// </summary>
    public partial class YesNoOptionView : UserControl
    {
        public YesNoOptionView()
        {
            InitializeComponent();
        }
    }
}
