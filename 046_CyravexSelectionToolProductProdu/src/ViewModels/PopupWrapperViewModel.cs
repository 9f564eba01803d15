/*
 * Hosts the product search view model in a popup that closes itself whenever the application state
 * changes. The constructor first resolves the logger and the state-machine client from the global
 * service locator, then subscribes to state changes if a presenter was given. Any state change
 * closes the popup with OtherReason, and Dispose removes the subscription.
 */
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Product.ProductSearch.ViewModels
{
	internal class PopupWrapperViewModel : BasePopupViewModel
	{
		private IStateMachineClientApplication _applicationStateClient;
		private ILogger _logger;

		public PopupWrapperViewModel(MainViewModel productSearchPresenter)
		{
			ProductSearchPresenter = productSearchPresenter;
			DefineServices();
			Init();
		}

		/// <summary>
		///     <see cref="MainViewModel"></see> presenter
		/// </summary>
		public MainViewModel ProductSearchPresenter { get; }

		private void DefineServices()
		{
			IServiceLocator currentLocator = ServiceLocator.Current;
			if (currentLocator == null)
			{
				// Without a service locator both services are left unset.
				return;
			}

			_logger = currentLocator.GetInstance<ILogger>();
			_applicationStateClient = currentLocator.GetInstance<IStateMachineClientApplication>();
		}

		public override void Dispose()
		{
			base.Dispose();

			_applicationStateClient.Unsubscribe<IState>(OnApplicationStateChanged);
		}

		private void Init()
		{
			if (ProductSearchPresenter == null)
			{
				_logger.Error(new ProductSearchException("product serach area is null or empty."), this);
				return;
			}
			_applicationStateClient.Subscribe<IState>(OnApplicationStateChanged);
		}

		private void OnApplicationStateChanged(IState state)
		{
			// The state itself is not inspected: any transition closes the popup.
			ClosePopup(PopupCloseStates.OtherReason, null);
		}
	}
}
