/*
 * Code-behind for the sizer configurator view; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Views
{
    /// <summary>
    /// Interaction logic for SizerConfiguratorView.xaml
    /// </summary>
    public partial class SizerConfiguratorView : UserControl
    {
        public SizerConfiguratorView()
        {
            InitializeComponent();
        }
    }
}
