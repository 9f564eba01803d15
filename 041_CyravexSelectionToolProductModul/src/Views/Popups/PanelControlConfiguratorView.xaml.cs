/*
 * Code-behind for a WPF user control whose constructor calls InitializeComponent to create the
 * elements declared in its XAML markup.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for PanelControlConfiguratorView.xaml
    /// </summary>
    public partial class PanelControlConfiguratorView : UserControl
    {
        public PanelControlConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
