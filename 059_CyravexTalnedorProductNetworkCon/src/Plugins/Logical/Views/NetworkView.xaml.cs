/*
 * Code-behind for the logical network view, whose constructor just loads the markup defined in
 * XAML.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical.Views
{
    /// <summary>
    /// Interaction logic for NetworkView.xaml
    /// </summary>
    public partial class NetworkView : UserControl
    {
        public NetworkView()
        {
            InitializeComponent();
        }
    }
}
