using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// A number option of a user selection (NumberOptionViewModel): its name and value.
    /// </summary>
    public partial class NumberOptionView : UserControl
    {
        public NumberOptionView()
        {
            InitializeComponent();
        }
    }
}
