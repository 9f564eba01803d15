/*
 * Code-behind for a WPF catalog view; the constructor loads the XAML layout and nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Catalog
{
    /// <summary>
    /// Interaction logic for MasterCatalogView.xaml
    /// </summary>
    public partial class MasterCatalogView
    {
        public MasterCatalogView()
        {
            // Creates the controls declared in the markup; code added here must follow this call.
            InitializeComponent();
        }
    }
}
