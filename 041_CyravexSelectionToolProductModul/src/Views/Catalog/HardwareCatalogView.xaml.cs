/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML-defined
 * content via InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Catalog
{
    /// <summary>
    /// Interaction logic for HardwareCatalogView.xaml
    /// </summary>
    public partial class HardwareCatalogView : UserControl
    {
        public HardwareCatalogView()
        {
            InitializeComponent();
        }
    }
}
