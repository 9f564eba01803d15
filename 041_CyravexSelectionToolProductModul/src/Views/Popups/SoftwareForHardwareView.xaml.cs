using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for SoftwareForHardwareView.xaml
    /// </summary>
    public partial class SoftwareForHardwareView : UserControl
    {
        public SoftwareForHardwareView()
        {
            InitializeComponent();
        }
    }
}
