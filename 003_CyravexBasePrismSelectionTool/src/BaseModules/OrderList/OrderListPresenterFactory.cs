/*
 * Each call builds a new OrderListMainViewModel around the given OrderListModel and returns it
 * through the IOrderListPresenter interface.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList
{
    public class OrderListPresenterFactory
    {
        /// <summary>
        /// Returns the OrderListPresenter
        /// </summary>
        /// <returns></returns>
        public static IOrderListPresenter GetOrderListPresenter(OrderListModel orderListModel)
        {
            return new OrderListMainViewModel(orderListModel);
        }
    }
}
