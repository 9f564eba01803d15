/*
 * Code-behind for a WPF configurator view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for ArticleSummaryView.xaml
    /// </summary>
    public partial class ArticleSummaryView
    {
        public ArticleSummaryView()
        {
            // Builds the element tree from the markup, so named elements exist only after this
            // returns.
            InitializeComponent();
        }
    }
}
