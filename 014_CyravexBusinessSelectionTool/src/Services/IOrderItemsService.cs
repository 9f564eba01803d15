/*
 * Gathers, combines, sorts and exports order items. GetAllOrderItems reads them from a solution
 * graph, optionally below a parent. IntegrateOrderItems returns a new list and takes an int
 * multiplier that defaults to 1 and an optimized flag that defaults to true. The two Create
 * methods turn items into strings in two commercial formats.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Business.SelectionTool.Services
{
    public interface IOrderItemsService
    {
        string CreateOrderAsCommercialCa01(IEnumerable<OrderItem> orderItems);

        string CreateOrderAsCommercialMall(IEnumerable<OrderItem> orderItems);

        List<OrderItem> IntegrateOrderItems(List<OrderItem> orderItems, int multiplier = 1, bool optimized = true);

        IEnumerable<OrderItem> SortOrderItemsByMlfb(List<OrderItem> orderItems);

        IEnumerable<OrderItem> GetAllOrderItems(ISolutionGraph solutionGraph, Identifiable parent = null);
    }
}
