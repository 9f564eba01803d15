/*
 * Order list contract that exposes its items as an observable collection, offers a clear that
 * raises no events, and refreshes the items for a list of preferred devices.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList
{
  public interface IOrderListModelPresenter
  {
    ObservableCollection<OrderItem> OrderListItems { get; }
    void ClearOrderItemsWithoutEvents();
    void RefreshOrderItems(IList<Device> preferredDevices);
  }
}
