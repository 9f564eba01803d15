/*
 * Code-behind for a WPF catalog view; it holds no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Catalog
{
    /// <summary>
    /// Interaction logic for BottonCommandAreaView.xaml
    /// </summary>
    public partial class BottonCommandAreaView
    {
        public BottonCommandAreaView()
        {
            // Builds the element tree from the markup, so named elements are unset until this call
            // returns.
            InitializeComponent();
        }
    }
}
