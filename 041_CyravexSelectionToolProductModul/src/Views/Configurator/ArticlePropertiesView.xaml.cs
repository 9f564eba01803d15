/*
 * WPF user control code-behind whose constructor just calls InitializeComponent to build the
 * content declared in its XAML.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Configurator
{
    /// <summary>
    /// Interaction logic for ArticlePropertiesView.xaml
    /// </summary>
    public partial class ArticlePropertiesView : UserControl
    {
        public ArticlePropertiesView()
        {
            InitializeComponent();
        }
    }
}
