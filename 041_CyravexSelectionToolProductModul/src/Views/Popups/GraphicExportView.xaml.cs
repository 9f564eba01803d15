/*
 * Code-behind that only calls InitializeComponent, so this WPF user control's look and behaviour
 * come from its XAML.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for GraphicExportView.xaml
    /// </summary>
    public partial class GraphicExportView : UserControl
    {
        public GraphicExportView()
        {
            InitializeComponent();
        }
    }
}
