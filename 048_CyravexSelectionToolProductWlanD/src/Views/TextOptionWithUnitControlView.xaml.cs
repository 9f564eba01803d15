using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views
{
    /// <summary>
    /// A text option with its unit (TextOptionWithUnitControlViewModel).
    /// </summary>
    public partial class TextOptionWithUnitControlView : UserControl
    {
        public TextOptionWithUnitControlView()
        {
            InitializeComponent();
        }
    }
}
