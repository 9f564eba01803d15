/*
 * WPF user control code-behind: the constructor loads the XAML markup via InitializeComponent, and
 * nothing else runs here.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for MasterConfiguratorView.xaml
    /// </summary>
    public partial class MasterConfiguratorView : UserControl
    {
        public MasterConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
