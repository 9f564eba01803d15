using System.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.View.Dialog
{
    /// <summary>
    /// Dialog that shows the order list optimizations.
    /// </summary>
    public partial class OptimizeOrderListDialog : Window
    {
        public OptimizeOrderListDialog()
        {
            InitializeComponent();
        }
    }
}
