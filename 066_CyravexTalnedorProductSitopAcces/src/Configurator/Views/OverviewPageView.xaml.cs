/*
 * Code-behind of the overview page user control; its constructor only loads the control's
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.Views
{
    /// <summary>
    /// Interaction logic for OverviewPageView.xaml
    /// </summary>
    public partial class OverviewPageView : UserControl
    {
        public OverviewPageView()
        {
            InitializeComponent();
        }
    }
}
