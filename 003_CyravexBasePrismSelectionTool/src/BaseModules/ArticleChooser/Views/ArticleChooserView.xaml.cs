/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.Views
{
    public partial class ArticleChooserView : UserControl
    {
        public ArticleChooserView()
        {
            InitializeComponent();
        }
    }
}
