/*
 * Code-behind for a WPF configurator view with no logic beyond loading its XAML layout in the
 * constructor.
 */
using System.Diagnostics.Tracing;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for ProductOverviewView.xaml
    /// </summary>
    public partial class ProductOverviewView
    {
        public ProductOverviewView()
        {
            // Creates the controls declared in the markup; code touching them must come after this
            // call.
            InitializeComponent();
        }
    }
}
