using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The WinCC software group of the plant (WinCcViewModel): its options.
    /// </summary>
    public partial class WinCcView : UserControl
    {
        public WinCcView()
        {
            InitializeComponent();
        }
    }
}
