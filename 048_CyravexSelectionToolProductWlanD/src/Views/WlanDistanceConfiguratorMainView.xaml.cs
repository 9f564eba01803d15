/*
 * Code-behind for a WPF user control whose constructor just builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views
{
    public partial class WlanDistanceConfiguratorMainView : UserControl
    {
        public WlanDistanceConfiguratorMainView()
        {
            InitializeComponent();
        }
    }
}
