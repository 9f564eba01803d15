/*
 * Opens the direct device selector as a modal dialog when the client state machine enters a
 * module-in-dialog state for "DirectDeviceCreator" that carries a Project. Initialize subscribes
 * the handler. The handler remembers that state, builds a model and view model around the project,
 * and shows the window. When the view model signals close, the handler detaches from it and
 * disposes it. On cancel, it then routes the state machine back to the remembered background
 * module, or to waiting for input.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.View;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.ServiceLocation;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using System.ComponentModel;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector
{
	/// <summary>
	/// Special Module for a SelectionTool instance. Implementing a special SelectionTool Device selector.
	/// </summary>
	public class DirectDeviceSelectorModule : IModule
	{
		#region Private Fields

		private readonly IDialogService _dialogService;
		private readonly IStateMachineClientApplication _stateMachineClientApplication;
		private readonly ILogger _logger;
		private readonly IMessenger _messenger;
		private readonly IProductService _productService;
		private readonly IStatisticsService _statisticsService;
		private DirectDeviceSelectorViewModel _ddsViewModel;
		private ModuleInDialogSelectedState _lastDialogState;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectDeviceSelectorModule"/> class.
		/// </summary>
		public DirectDeviceSelectorModule(ILogger logger, IProductService productService, IMessenger messenger,
			IDialogService dialogService, IStatisticsService statisticsService)
		{
			_logger = logger;
			_productService = productService;
			_messenger = messenger;
			_dialogService = dialogService;
			_statisticsService = statisticsService;
			// The state machine client is resolved through the service locator when the module is
			// constructed, not injected like the other services.
			_stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
		}

		#endregion Constructors

		#region Methodes

		/// <summary>
		/// Notifies the module that it has been initialized.
		/// </summary>
		public void Initialize()
		{
			_stateMachineClientApplication.Subscribe<ModuleInDialogSelectedState>(OnDirectDeviceSelectorModuleSelectedState,
				state =>
					state.AppModule == "DirectDeviceCreator"); // NON-NLS
		}

		private void OnDirectDeviceSelectorModuleSelectedState(ModuleInDialogSelectedState state)
		{
			// Repeats the subscription filter, so a call for any other module name returns without
			// showing a dialog.
			if (state.AppModule != "DirectDeviceCreator") // NON-NLS
				return;

			var project = state.Identifiable as Project;
			if (project == null)
				return;

			// Kept so the cancel path can return to this state's BackgroundAppModule after the
			// dialog closes.
			_lastDialogState = state;

			var ddsModel = new DirectDeviceSelectorModel(_logger, _productService, _messenger, _dialogService, _statisticsService)
			{
				Project = project
			};

			_ddsViewModel = new DirectDeviceSelectorViewModel(ddsModel);
			// Removed again on close, so the disposed view model keeps no handler pointing back to
			// this module.
			_ddsViewModel.PropertyChanged += OnDirectDeviceSelectorViewModelPropertyChanged;
			_dialogService.ShowModalDialog<DirectDeviceSelectorWindow>(null, _ddsViewModel, DialogResizeModus.CanResize);
		}

		private void OnDirectDeviceSelectorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// IsCancel is read first because the view model is disposed and set to null right
				// after.
				case nameof(DirectDeviceSelectorViewModel.CloseSignal):
					var isCancel = _ddsViewModel.IsCancel;
					_ddsViewModel.PropertyChanged -= OnDirectDeviceSelectorViewModelPropertyChanged;
					_ddsViewModel.Dispose();
					_ddsViewModel = null;

					// A close that is not a cancel sends no state message from here.
					if (isCancel)
					{
						// Without a remembered background module, the application falls back to
						// waiting for input.
						if (_lastDialogState != null &&
						   !string.IsNullOrEmpty(_lastDialogState.BackgroundAppModule))
						{
							_stateMachineClientApplication.Process(new ProjectModuleSelectedTechMessage(this,
								_lastDialogState.BackgroundAppModule));
						}
						else
						{
							_stateMachineClientApplication.Process(new ApplicationWaitingForInputMessage(this));
						}
					}
					break;
			}
		}

		#endregion Methodes
	}
}
