using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.OrderList
{
    /// <summary>
    /// Prism module of the order list: registers the order list presenter over its model with the
    /// navigation under "OrderList"; the presenter is refreshed when the module is selected in a
    /// project or in the portal and reset when it is left. Its PDF export runs the print command,
    /// which opens the print dialog for the order list report.
    /// </summary>
    public class OrderListModule : IActivatableModule
    {
        public const string ApplicationModuleName = "OrderList";

        private readonly INavigationManager _navigationManager;
        private readonly IMessenger _messenger;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private IOrderListPresenter _orderListPresenter;

        public OrderListModule(INavigationManager navigationManager, IMessenger messenger,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _stateMachineClientApplication = stateMachineClientApplication;
        }

        public bool Active { get; private set; }

        /// <summary>
        /// The model takes its services from the service locator.
        /// </summary>
        public void Initialize()
        {
            _orderListPresenter = OrderListPresenterFactory.GetOrderListPresenter(new OrderListModel());
            _orderListPresenter.ExportOrderAsPdf += OnExportOrderAsPdf;
            _navigationManager.RegisterModule(ApplicationModuleName, (ViewModelBase)_orderListPresenter);

            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _stateMachineClientApplication.Subscribe<ModuleInPortalSelectedState>(OnModuleInProjectOrPortalSelectedState, state => IsThisModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage, message => IsThisModule(message.AppModule));
        }

        private static bool IsThisModule(string appModule)
        {
            return appModule == ApplicationModuleName;
        }

        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            Active = false;
            _orderListPresenter.Reset();
        }

        private void OnExportOrderAsPdf()
        {
            new PrintCommand().Execute(null);
        }

        private void OnModuleInProjectOrPortalSelectedState(ApplicationModuleSelectedState state)
        {
            Active = true;
            _orderListPresenter.Refresh();
        }
    }
}
