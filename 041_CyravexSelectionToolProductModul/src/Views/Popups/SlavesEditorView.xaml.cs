/*
 * WPF user control code-behind; InitializeComponent in the constructor builds everything the
 * control shows from its XAML.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for SlavesEditorView.xaml
    /// </summary>
    public partial class SlavesEditorView : UserControl
    {
        public SlavesEditorView()
        {
            InitializeComponent();
        }
    }
}
