/*
 * WPF user control code-behind that builds its content from XAML through InitializeComponent and
 * holds no other code.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for PinAssignmentView.xaml
    /// </summary>
    public partial class PinAssignmentView : UserControl
    {
        public PinAssignmentView()
        {
            InitializeComponent();
        }
    }
}
