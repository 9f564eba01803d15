using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.View
{
    /// <summary>
    /// The order list module: its export commands, grouping and sorting, the selector of the listed
    /// projects and devices, the plain and the summarized order items and the total price.
    /// </summary>
    public partial class OrderListMainView : UserControl
    {
        public OrderListMainView()
        {
            InitializeComponent();
        }
    }
}
