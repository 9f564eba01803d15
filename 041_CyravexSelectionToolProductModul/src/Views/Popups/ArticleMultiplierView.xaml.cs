/*
 * WPF user control code-behind whose only work is the InitializeComponent call that builds the
 * content defined in XAML.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for ArticleMultiplierView.xaml
    /// </summary>
    public partial class ArticleMultiplierView : UserControl
    {
        public ArticleMultiplierView()
        {
            InitializeComponent();
        }
    }
}
