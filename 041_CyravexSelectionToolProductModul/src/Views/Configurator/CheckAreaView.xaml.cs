/*
 * Code-behind that builds this WPF user control from its XAML through InitializeComponent and adds
 * no other logic.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for CheckAreaView.xaml
    /// </summary>
    public partial class CheckAreaView : UserControl
    {
        public CheckAreaView()
        {
            InitializeComponent();
        }
    }
}
