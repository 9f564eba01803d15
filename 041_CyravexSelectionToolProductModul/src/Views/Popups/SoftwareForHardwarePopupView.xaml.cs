/*
 * WPF user control code-behind whose constructor calls InitializeComponent so the elements
 * declared in its XAML are created.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for SoftwareForHardwarePopupView.xaml
    /// </summary>
    public partial class SoftwareForHardwarePopupView : UserControl
    {
        public SoftwareForHardwarePopupView()
        {
            InitializeComponent();
        }
    }
}
