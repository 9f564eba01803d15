/*
 * Code-behind for a WPF user control that adds no behaviour of its own; its constructor only loads
 * the control's XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups.Details
{
    /// <summary>
    /// Interaktionslogik für ReaderItemView.xaml
    /// </summary>
    /// <exclude/>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public partial class ReaderItemView : UserControl
    {
        public ReaderItemView()
        {
            // InitializeComponent builds the element tree declared in the XAML, so without this
            // call the control would show nothing.
            this.InitializeComponent();
        }
    }
}
