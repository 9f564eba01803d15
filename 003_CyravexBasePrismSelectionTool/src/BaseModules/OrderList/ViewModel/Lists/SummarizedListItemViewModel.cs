namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Lists
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
    using OrderItem = Cyravex.Business.SelectionTool.Model.ValueObjects.OrderItem;

    /// <summary>
    /// One row of the summarized order list: stands for all order items with the same summary
    /// value, represented by the first of them.
    /// </summary>
    internal class SummarizedListItemViewModel : ListItemViewModel
    {
        private readonly IList<OrderItem> _orderItems;

        public SummarizedListItemViewModel(OrderListModel orderListModel, IEnumerable<OrderItem> orderItems, OrderItem orderItem, string article)
            : base(orderListModel, orderItem)
        {
            _orderItems = orderItems.ToList();
        }

        /// <summary>
        /// The article count summed over all order items of the group.
        /// </summary>
        public int SummarizedArticleCount => _orderItems.Sum(item => item.AllArticleCount);
    }
}
