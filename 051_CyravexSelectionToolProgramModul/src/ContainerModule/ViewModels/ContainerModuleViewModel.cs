/*
 * Hosts one application module view model chosen from the current selection. Refresh works out the
 * device for the current selection state and asks the product application service which
 * "Configurator" module fits it. InvestigateApplicationModule then swaps the hosted module, or
 * refreshes it when the id has not changed; a missing id maps to "EmptyAppModule". Services come
 * from the service locator on first access and are cached in fields.
 */
using System;
using System.Linq;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Logging;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.ServiceLocation;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.ContainerModule.ViewModels
{
	public class ContainerModuleViewModel : ModuleViewModelBase
	{
		public const string ApplikationModuleName = "ContainerModule";
		private ILogger _logger;
		private INavigationManager _navigationManager;
		private IProductApplicationService _productApplicationService;
		private IProductService _productService;
		private ISolutionGraph _solutionGraph;
		private IStateMachineClientBusiness _stateMachineClientBusiness;
		/// <summary>
		/// Set through the ApplicationModule property, which raises change notification; Reset
		/// clears the field directly without notification.
		/// </summary>
		private ModuleViewModelBase _applicationModule;

		public ContainerModuleViewModel()
			:base(ApplikationModuleName)
		{
		}

		public ModuleViewModelBase ApplicationModule
		{
			get { return _applicationModule; }
			set
			{
				_applicationModule = value; RaisePropertyChanged(() => ApplicationModule);
			}
		}

		public ILogger Logger
		{
			// The service properties share one pattern: the first read resolves the service and
			// caches it, and a null result is resolved again on the next read.
			get { return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>()); }
		}

		public INavigationManager NavigationManager
		{
			get { return _navigationManager ?? (_navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>()); }
		}

		public IProductApplicationService ProductApplicationService
		{
			get { return _productApplicationService ?? (_productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>()); }
		}

		public IProductService ProductService
		{
			get { return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>()); }
		}

		public ISolutionGraph SolutionGraph
		{
			get { return _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>()); }
		}

		public IStateMachineClientBusiness StateMachineClientBusiness
		{
			get { return _stateMachineClientBusiness ?? (_stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>()); }
		}

		/// <summary>
		/// Returns null when the current state is not a SelectionState. A DevicesSelectedState
		/// yields its own device; any other selection state yields the Device parent of its first
		/// selected object, and First throws if SelectedObjects is empty.
		/// </summary>
		private Device GetCurrentDevice()
		{
			var currentState = StateMachineClientBusiness.GetCurrentState() as SelectionState;
			if(null == currentState)
			{
				return null;
			}
			
			var devicesSelected = currentState as DevicesSelectedState;
			if(devicesSelected != null)
			{
				return devicesSelected.Device;
			}
			else
			{
				var id = currentState.SelectedObjects.First();
				return SolutionGraph.GetParent<Device>(id);
			}
		}

		/// <summary>
		/// Example with current module "A": an id of null gives "EmptyAppModule", an id of "B"
		/// switches to B, and an id of "A" only refreshes A. With no current module, or one whose
		/// ModuleNameId is empty, the module is always updated, and a null or empty id again maps
		/// to "EmptyAppModule".
		/// </summary>
		private void InvestigateApplicationModule(string appModuleId)
		{
			var moduleNameId = string.Empty;
			if (null != ApplicationModule)
			{
				moduleNameId = ApplicationModule.ModuleNameId;
			}

			if (string.IsNullOrEmpty(moduleNameId)) 
			{
				UpdateApplicationModule(string.IsNullOrEmpty(appModuleId) ? "EmptyAppModule" : appModuleId);
			}
			else if (string.IsNullOrEmpty(appModuleId) && !string.IsNullOrEmpty(moduleNameId))
			{
				UpdateApplicationModule("EmptyAppModule");
			}
			else if (appModuleId != moduleNameId)
			{
				UpdateApplicationModule(appModuleId);
			}
			else if (appModuleId == moduleNameId && null != ApplicationModule)
			{
				ApplicationModule.Refresh();
			}
		}

		public override void Refresh()
		{
			var device = GetCurrentDevice();
			if (null != device)
			{
				// Passing null into InvestigateApplicationModule when no device is found leads to
				// the empty module.
				var appModuleId = ProductApplicationService.GetModule("Configurator", device, SolutionGraph);
				
				InvestigateApplicationModule(appModuleId);
			}
			else
			{
				InvestigateApplicationModule(null);
			}
		}

		public override void Reset()
		{
			// Resets the hosted module before dropping it, and bypasses the setter so no property
			// change is raised.
			if (null != _applicationModule) 
			{
				_applicationModule.Reset();
			}

			_applicationModule = null;
		}

		/// <summary>
		/// The new module is refreshed before the old one is reset, and only then assigned.
		/// </summary>
		private void UpdateApplicationModule(string appModuleId)
		{
			var viewModel = NavigationManager.GetViewModelForModule(appModuleId);

			if (null == viewModel) 
			{
				// A failed lookup is logged but not returned early; the as cast that follows then
				// fails too, so a second warning is logged and ApplicationModule becomes null
				// after the old module is reset.
				Logger.Warning(new ArgumentNullException("appModuleId"), this);
			}

			var moduleViewModel = viewModel as ModuleViewModelBase;
			if(null == moduleViewModel)
			{
				Logger.Warning(new ContainerModuleException("viewModel is not from type ModuleViewModelBase"), this);
			}
			else
			{
				moduleViewModel.Refresh();
			}

			if (null != ApplicationModule)
			{
				ApplicationModule.Reset();
			}
			ApplicationModule = moduleViewModel;
		}
	}
}
