/*
 * Wraps MasterViewModel for the modal popup. The constructor attaches its own handler to the view
 * model's catalog presenter, and a finished catalog closes the popup: ByUser when an item was
 * chosen, ByProgram when none was. Dispose detaches the handler and drops the view model.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.NewDevice.ViewModels
{
    class PopupWrapperViewModel : BasePopupViewModel
    {
        ILogger _logger;

        public PopupWrapperViewModel(MasterViewModel newDevicePresenter)
        {
            NewDevicePresenter = newDevicePresenter;
            DefineServices();

            Init();
        }


        public MasterViewModel NewDevicePresenter { get; set; }
    
        /// <summary>
        /// Leaves _logger null when no service locator is current.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (null == serviceLocator) return;

            _logger = serviceLocator.GetInstance<ILogger>();
        }

        public override void Dispose()
        {
            base.Dispose();

            if (NewDevicePresenter?.CatalogPresenter != null)
                NewDevicePresenter.CatalogPresenter.CatalogFinished -= OnCatalogFinished;

            NewDevicePresenter = null;
        }

        private void Init()
        {
            // Without a presenter, for example after a failed Refresh, only an error is logged and
            // no finish handler is attached.
            if (null == NewDevicePresenter.CatalogPresenter)
            {
                _logger.Error(new NewDeviceException("new device area needs a catalog."), this);
                return;
            }

            NewDevicePresenter.CatalogPresenter.CatalogFinished += OnCatalogFinished;           
        }

        private void OnCatalogFinished(CatalogResult catalogResult)
        {
            ClosePopup(catalogResult.FinalCatalogItem == null
                                       ? PopupCloseStates.ByProgram
                                       : PopupCloseStates.ByUser, result: null);
        }

    }
}
