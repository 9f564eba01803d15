/*
 * Code-behind for a WPF popup view whose constructor loads its XAML layout and nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for PopupManagerView.xaml
    /// </summary>
    public partial class PopupManagerView
    {
        public PopupManagerView()
        {
            // Creates the controls declared in the markup; any setup using them must follow this
            // line.
            InitializeComponent();
        }
    }
}
