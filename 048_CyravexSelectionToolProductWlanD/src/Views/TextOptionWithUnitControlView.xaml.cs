using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views
{
    /// <summary>
    /// The view of TextOptionWithUnitControlViewModel.
    /// </summary>
    public partial class TextOptionWithUnitControlView : UserControl
    {
        public TextOptionWithUnitControlView()
        {
            InitializeComponent();
        }
    }
}
