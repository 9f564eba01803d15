/*
 * Code-behind for a WPF user control; apart from calling InitializeComponent in the constructor it
 * adds no behaviour.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for SmartFilterView.xaml
    /// </summary>
    public partial class SmartFilterView : UserControl
    {
        public SmartFilterView()
        {
            InitializeComponent();
        }
    }
}
