/*
 * Creates the order list optimization presenter as a view model built from the solution graph,
 * product service and order items, so callers see only the IOptimizeOrderListPresenter interface.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.ViewModels;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList
{
    public class OptimizeOrderListPresenterFactory
    {
        public static IOptimizeOrderListPresenter GetOrderListPresenter(ISolutionGraph solutionGraph,
            IProductService productService, IEnumerable<OrderItem> orderItems)
        {
            return new OptimizeOrderListViewModel(solutionGraph, productService, orderItems);
        }
    }
}
