/*
 * Code-behind for a WPF user control that only loads its XAML markup via InitializeComponent when
 * constructed.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for SimpleInformationView.xaml
    /// </summary>
    public partial class SimpleInformationView : UserControl
    {
        public SimpleInformationView()
        {
            InitializeComponent();
        }
    }
}
