/*
 * Code-behind for a WPF catalog view with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Catalog
{
    /// <summary>
    /// Interaction logic for TopCommandAreaView.xaml
    /// </summary>
    public partial class TopCommandAreaView
    {
        public TopCommandAreaView()
        {
            // Loads the markup and wires its named elements; anything using them belongs after
            // this line.
            InitializeComponent();
        }
    }
}
