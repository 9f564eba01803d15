using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views
{
    /// <summary>
    /// Interaction logic for ModularDeviceConfiguratorView.xaml
    /// </summary>
    public partial class ModularDeviceConfiguratorView : UserControl
    {
        public ModularDeviceConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
