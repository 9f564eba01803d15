using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// A text option of a user selection (TextOptionViewModel): its name and the value chosen from its values.
    /// </summary>
    public partial class TextOptionView : UserControl
    {
        public TextOptionView()
        {
            InitializeComponent();
        }
    }
}
