/*
 * Builds an optimize presenter from the order list model's solution graph, product service and
 * order items, then routes the dialog's execute command, refresh and reset to it. It also passes
 * on the presenter's optimized items.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Dialog
{
    /// <summary>
    /// Content of the optimize dialog: offers the optimizations of the current order items and
    /// hands out the optimized copies once the selected ones are executed.
    /// </summary>
    internal class OptimizeOrderListDialogViewModel : ViewModelBase
    {
        public OptimizeOrderListDialogViewModel(OrderListModel orderListModel)
        {
            Presenter = OptimizeOrderListPresenterFactory.GetOrderListPresenter(orderListModel.SolutionGraph, orderListModel.ProductService, orderListModel.OrderListItems);
            // Made without a can-execute callback, so the command stays enabled whatever is
            // selected.
            ExecuteOptimizationsCommand = new DelegateCommand(Presenter.ExecuteSelectedOptimizations);
        }

        public IOptimizeOrderListPresenter Presenter { get; private set; }

        public DelegateCommand ExecuteOptimizationsCommand { get; private set; }

        /// <summary>
        /// Read from the presenter on every access and never cached here, so it reflects the latest
        /// executed optimizations.
        /// </summary>
        public IList<OrderItem> OptimizedOrderItems => Presenter.OptimizedOrderItems;

        public override void Refresh()
        {
            base.Refresh();
            Presenter.Refresh();
        }

        public override void Reset()
        {
            base.Reset();
            Presenter.Reset();
        }
    }
}
