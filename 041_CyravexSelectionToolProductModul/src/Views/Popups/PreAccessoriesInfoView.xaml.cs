/*
 * Code-behind for a WPF user control; its constructor only runs InitializeComponent, which creates
 * the content described in XAML.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for PreAccessoriesInfoView.xaml
    /// </summary>
    public partial class PreAccessoriesInfoView : UserControl
    {
        public PreAccessoriesInfoView()
        {
            InitializeComponent();
        }
    }
}
