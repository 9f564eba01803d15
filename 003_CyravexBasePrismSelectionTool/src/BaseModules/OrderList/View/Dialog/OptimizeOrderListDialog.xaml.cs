using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.View.Dialog
{
    /// <summary>
    /// Dialog that shows the order list optimizations.
    /// </summary>
    public partial class OptimizeOrderListDialog : UserControl
    {
        public OptimizeOrderListDialog()
        {
            InitializeComponent();
        }
    }
}
