/*
 * Code-behind for a WPF user control; everything shown is declared in its XAML, which the
 * constructor loads with InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for AccessoriesChooserWrapperView.xaml
    /// </summary>
    public partial class AccessoriesChooserWrapperView : UserControl
    {
        public AccessoriesChooserWrapperView()
        {
            InitializeComponent();
        }
    }
}
