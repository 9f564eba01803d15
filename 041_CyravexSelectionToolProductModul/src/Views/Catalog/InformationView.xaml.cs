/*
 * Code-behind for a WPF catalog view whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Catalog
{
    /// <summary>
    /// Interaction logic for InformationView.xaml
    /// </summary>
    public partial class InformationView
    {
        public InformationView()
        {
            // Must run before any named element from the markup is touched, since it creates them.
            InitializeComponent();
        }
    }
}
