using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// View model for details of order
    /// </summary>
    internal class OrderListViewModel : AppItemViewModel, IObserver
    {
        #region Fields

        private IChangeTrackingService _changeTrackingService;
        private IOrderItemsService _orderItemsService;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OrderListViewModel()
            : base("OrderList")
        {
            ShowSave = true;

            // Depends on DefineServices having run in the base constructor. If there is no service
            // locator, _changeTrackingService is null here.
            _changeTrackingService.Manager.Attach(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// String with count of orders to dispaly.
        /// </summary>
        /// <remarks>If count is above 99 returns only '>99'.</remarks>
        public string AllExportQuantity
        {
            get
            {
                // This is recomputed on every read, so the bound text only updates when a property
                // change is raised.
                var orderItems = _orderItemsService.GetAllOrderItems(SolutionGraph, null);
                var count = orderItems.Sum(orderItem => orderItem.AllArticleCount);

                // The value is capped for display. Example: 99 shows "99", while 100 shows ">99".
                if (count <= 99)
                {
                    return count.ToString();
                }

                return ">99";
            }
        }

        #endregion

        /// <summary>
        /// Register for dependency injection.
        /// </summary>
        protected override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null)
            {
                return;
            }

            _orderItemsService = serviceLocator.GetInstance<IOrderItemsService>();
            _changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
        }

        /// <summary>
        /// Implement from IObserver. Calls change event of module count.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Any tracked change re-raises the count, because the getter keeps no cached value.
            RaisePropertyChanged(() => AllExportQuantity);
        }
    }
}
