/*
 * WPF user control code-behind; the constructor loads the XAML-defined content and adds no
 * behaviour of its own.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for IoLinkEditorView.xaml
    /// </summary>
    public partial class IoLinkEditorView : UserControl
    {
        public IoLinkEditorView()
        {
            InitializeComponent();
        }
    }
}
