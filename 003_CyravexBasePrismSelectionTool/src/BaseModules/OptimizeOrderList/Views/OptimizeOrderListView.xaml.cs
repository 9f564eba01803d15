/*
 * Code-behind for the optimization list view; it only loads the control's XAML content.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Views
{
    public partial class OptimizeOrderListView : UserControl
    {
        public OptimizeOrderListView()
        {
            InitializeComponent();
        }
    }
}
