/*
 * Code-behind for a WPF configurator view derived from UserControl; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for UnpluggedArticlesAreaView.xaml
    /// </summary>
    public partial class UnpluggedArticlesAreaView : UserControl
    {
        public UnpluggedArticlesAreaView()
        {
            // Builds the element tree from the markup, so named elements stay unset until this
            // call returns.
            InitializeComponent();
        }
    }
}
