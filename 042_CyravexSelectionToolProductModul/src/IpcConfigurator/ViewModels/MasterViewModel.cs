/*
 * Drives the IPC configurator view from the device selected in the business state machine. Refresh
 * attaches to change tracking and takes the selected device's first Module article as
 * _currentIpcArticle. It builds a presenter for that device through the factory and hooks the
 * presenter's export, MLFB-change and create-IPC events. Those events lead to printing a document,
 * running UpdateConfiguredIpcMlfbCommand or running CreateIpcCommand. Reset detaches, unhooks and
 * disposes the presenter. ObserverSubjectUpdated keeps the presenter's MLFB in line with the
 * article. All services are resolved once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Services;
using Cyravex.Base.Settings;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.Modules.IpcConfigurator.ViewModels
{
	public class MasterViewModel : ModuleViewModelBase, IObserver
	{
		#region Const

		/// <summary>
		/// Serves as the base module name and as the key AppModuleStart matches selection states
		/// and messages against.
		/// </summary>
		public const string ApplikationModuleName = "IpcConfigurator";

		#endregion Const

		#region Fields

		/// <summary>
		/// Starts true; Refresh sets it true again and clears it only after a presenter has been
		/// built.
		/// </summary>
		private bool _isAppModuleUndefine = true;

		private IAppSettingsExtension _appSettings;
		private IStateMachineClientBusiness _businessStateMachineClient;
		private IChangeTrackingService _changeTrackingService;
		private ICommercialService _commercialService;
		private IPopupService _popupService;
		/// <summary>
		/// The article whose MLFB the presenter edits; OnMlfbChanged and ObserverSubjectUpdated
		/// compare against its Mlfb.
		/// </summary>
		private Module _currentIpcArticle;
		private IDialogService _dialogService;
		private IIpcService _ipcService;
		private ILocaleAppComponent _localAppComponent;
		private ILogger _logger;
		private IPrintingService _printService;
		private IProductService _productService;
		private ISolutionGraph _solutionGraph;
		private ITextAppComponent _textAppComponent;

		#endregion Fields

		#region CTor

		public MasterViewModel() : base(ApplikationModuleName)
		{
			DefineServices();
		}

		#endregion CTor

		#region Properties

		public IIpcConfiguratorPresenter IpcConfigurator
		{
			get;
			private set;
		}

		public bool IsAppModuleUndefine
		{
			get => _isAppModuleUndefine;
			set
			{
				_isAppModuleUndefine = value;
				RaisePropertyChanged(() => IsAppModuleUndefine);
			}
		}

		/// <summary>
		/// Asks only when a print-info object exists and prices are printed; Yes sets
		/// PrintWithSinglePrices, and any other answer clears it.
		/// </summary>
		private void AskForSinglePricePrint()
		{
			if (IpcConfigurator == null ||
				IpcConfigurator.IpcConfiguratorPrintMetaInfo == null ||
				IpcConfigurator.IpcConfiguratorPrintMetaInfo.PrintWithPrices == false)
			{
				return;
			}

			var result = _dialogService.ShowMessageBox(this, _textAppComponent.GetText("PrintDialog.PrintSinglePrice.Text"), _textAppComponent.GetText("PrintDialog.PrintSinglePrice.Header")
				, MessageBoxButton.YesNo, MessageBoxImage.Question);

			IpcConfigurator.IpcConfiguratorPrintMetaInfo.PrintWithSinglePrices = result == MessageBoxResult.Yes;
		}

		/// <summary>
		/// With no selected device, IpcConfigurator keeps its current value; otherwise it is
		/// replaced by the factory result, which is null when the device has no Module article.
		/// </summary>
		private void DefineIpcConfigurator(ConfiguratorModes configuratorMode)
		{
			var device = GetSelectedDevice();

			if (null == device)
			{
				return;
			}

			IpcConfigurator = DefineIpcConfigurator(device, configuratorMode);

			if (IpcConfigurator == null)
			{
				return;
			}

			// Handlers are attached only to a non-null presenter; Reset removes exactly these
			// three.
			IpcConfigurator.Export += OnIpcExport;
			IpcConfigurator.MlfbChanged += OnMlfbChanged;
			IpcConfigurator.CreateIpcActionFire += OnCreateIpcActionFire;
		}

		private IIpcConfiguratorPresenter DefineIpcConfigurator(Device device, ConfiguratorModes configuratorMode)
		{
			// Only the first Module article of the device is used; a device without one yields no
			// presenter.
			_currentIpcArticle = _solutionGraph.GetArticles<Module>(device, false).FirstOrDefault();

			if (null == _currentIpcArticle)
			{
				return null;
			}

			// The presenter is built with walkthrough, technical check, printing and price display
			// turned off. Its currency is set to "Euro" and its current MLFB is seeded from the
			// article.
			return IpcConfiguratorPresenterFactory.GetIpcConfiguratorPresenter(
				new IpcConfiguratorMetaInfos(configuratorMode, device.DeviceTypeId, _logger, _productService, _localAppComponent
					, _ipcService, _dialogService, _businessStateMachineClient, _textAppComponent
					, walkthroughModeEnable: false, technicalCheckEnable: false, printEnable: false, showPriceAndSales: false)
					{
						Currency = "Euro",
						CapdFilePath = _appSettings.IpcCapdFilePath,
						Device = device,
						CurrentMlfb = _currentIpcArticle.Mlfb,
						SolutionGraph = _solutionGraph,
						CommercialService = _commercialService,
						PopupService = _popupService
					});
		}

		private void DefineServices()
		{
			// Without a locator, every service field stays null.
			IServiceLocator serviceLocator = ServiceLocator.Current;

			if (null == serviceLocator)
			{
				return;
			}

			_logger = serviceLocator.GetInstance<ILogger>();
			_productService = serviceLocator.GetInstance<IProductService>();
			_localAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
			_ipcService = serviceLocator.GetInstance<IIpcService>();
			_appSettings = serviceLocator.GetInstance<IAppSettingsExtension>();
			_businessStateMachineClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
			_dialogService = serviceLocator.GetInstance<IDialogService>();
			_solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
			_textAppComponent = serviceLocator.GetInstance<ITextAppComponent>();
			_printService = serviceLocator.GetInstance<IPrintingService>();
			_commercialService = serviceLocator.GetInstance<ICommercialService>();
			_changeTrackingService = serviceLocator.GetInstance<IChangeTrackingService>();
			_popupService = serviceLocator.GetInstance<IPopupService>();
		}

		public override void Dispose()
		{
			base.Dispose();

			if (IpcConfigurator != null)
			{
				IpcConfigurator.Dispose();
			}

			IpcConfigurator = null;
		}

		private string GetInvalidMlfbsAsText()
		{
			// An empty result means the type structure is valid. Otherwise only the first entry's
			// values are read, filtered to InformationOption and turned into description texts.
			// Two invalid options with descriptions A and B give "A, B".
			IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> invalidMlfbs = _ipcService.IsValid(IpcConfigurator.IpcMetaInfos.IpcTypeStructure);

			if (false == invalidMlfbs.Any())
			{
				return string.Empty;
			}
			
			IEnumerable<string> invalidTextTexts = invalidMlfbs.Values.First().OfType<InformationOption>().Select(item => _ipcService.GetLocaleText(IpcConfigurator.IpcMetaInfos.IpcTypeStructure, item, TextTypes.Description));

			return string.Join(", ", invalidTextTexts);
		}

		private Device GetSelectedDevice()
		{
			DevicesSelectedState state = _businessStateMachineClient.GetState<DevicesSelectedState>();
			// No DevicesSelectedState means no device, which makes Refresh and export stop early.
			return null != state ? state.Device : null;
		}

		private Project GetSelectedProject()
		{
			if (null == _businessStateMachineClient)
			{
				return null;
			}

			// The project is found only when the current state is a SelectionState. If its first
			// selected object is a Project, that object is used; otherwise its parent Project is
			// looked up in the solution graph.
			SelectionState state = _businessStateMachineClient.GetCurrentState() as SelectionState;

			if(null == state)
			{
				return null;
			}

			var identifiable = state.SelectedObjects.FirstOrDefault();

			if (null == identifiable)
			{
				return null;
			}

			if(identifiable is Project)
			{
				return identifiable as Project;
			}

			return _solutionGraph.GetParent<Project>(identifiable);
		}

		private void InvokeUpdateIpcMlfbCommand(string newMlfb)
		{
			// The command applies the new MLFB to the current article, using the presenter's type
			// structure.
			var updateMlfbCommand = new UpdateConfiguredIpcMlfbCommand
			{
				Identifiable = _currentIpcArticle,
				ProductDefinitionGraph = IpcConfigurator.IpcMetaInfos.IpcTypeStructure,
				Mlfb = newMlfb
			};

			// Exactly one of the two collections is filled. An invalid configuration stores the
			// joined text under IsInvalidIpcConfiguration, and a valid one removes that property.
			string invalidTextTexts = GetInvalidMlfbsAsText();

			if (string.IsNullOrEmpty(invalidTextTexts) == false)
			{
				updateMlfbCommand.PropertiesToSet = new Dictionary<string, object> { { "IsInvalidIpcConfiguration", invalidTextTexts } };
				updateMlfbCommand.PropertiesToRemove = new List<string>();
			}
			else
			{
				updateMlfbCommand.PropertiesToSet = new Dictionary<string, object>();
				updateMlfbCommand.PropertiesToRemove = new List<string> { "IsInvalidIpcConfiguration" };
			}

			updateMlfbCommand.Execute(null);
		}

		/// <summary>
		/// Passes the subject through only when it is a sequence of sequences; anything else yields
		/// null.
		/// </summary>
		public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
		{
			var updates = subject as IEnumerable<IEnumerable<object>>;

			if (null == updates)
			{
				return null;
			}

			return updates;
		}

		private void OnCreateIpcActionFire(string ipcType, string mlfb)
		{
			// A missing type, MLFB or target project logs a warning and creates nothing.
			if(string.IsNullOrEmpty(ipcType))
			{
				_logger.Warning("Could not create new ipc. No ipcType set", this);
				return;
			}

			if(string.IsNullOrEmpty(mlfb))
			{
				_logger.Warning("Could not create new ipc. No mlfb set", this);
				return;
			}

			Project project = GetSelectedProject();

			if(null == project)
			{
				_logger.Warning("Could not create new ipc. No target project set", this);
				return;
			}

			var createIpcCommand = new CreateIpcCommand
			{
				DeviceType = ipcType,
				Mlfb = mlfb,
				Target = project
			};

			createIpcCommand.Execute(null);
		}

		private void OnIpcExport(PrintFormats printFormat)
		{
			AskForSinglePricePrint();

			// Pdf maps to "pdf"; every other format is written as "docx".
			string fileEnding = printFormat == PrintFormats.Pdf ? "pdf" : "docx";

			var saveDialog = _dialogService.CreateSaveFileDialog(fileEnding, "");

			saveDialog.ShowDialog();
			
			// An empty file name ends the export before anything is printed.
			if (string.IsNullOrEmpty(saveDialog.FileName))
			{
				return;
			}

			var printOptions = new PrintOptions(false, true)
				{
					TargetPath = saveDialog.FileName,
					TargetFormat = printFormat,
					PrintPageNumbers = true
				};

			// The device is checked only after the file dialog, so with no device a chosen file is
			// never written.
			var device = GetSelectedDevice();

			if (null == device)
			{
				return;
			}
			
			try
			{
                // DataFolderPath is joined without a separator, so it must already end with one.
                var resourcePath =
                    $"{ConfigurationHelper.DataFolderPath}IpcConfigurator\\Printing\\Templates\\IpcConfiguratorTemplate.mrt";

				var printData = new PrintData(IpcConfigurator.GetPrintingObject(), "IpcConfiguratorData", resourcePath);
				
				_printService.Manager.Print(printOptions, printData);

				// The inner try keeps a failure to open the written file apart from a printing
				// failure; each is logged under a different source.
				try
				{
					if(string.IsNullOrEmpty(printOptions.TargetPath) == false && printOptions.TargetFormat == printFormat)
					{
						// Process.Start with a file path hands the file to the shell, which opens
						// it in its associated application.
						Process.Start(printOptions.TargetPath);
					}
				}
				catch(Exception ex)
				{
					_logger.Error(ex, typeof(IPrintingService).FullName);
				}
			}
			catch (Exception e)
			{
				_logger.Error(e, this);
			}
		}

		/// <summary>
		/// With no current article the change is ignored. An empty new MLFB throws, and an
		/// unchanged MLFB sends no command.
		/// </summary>
		private void OnMlfbChanged(string newMlfb, string oldMlfb)
		{
			if (null == _currentIpcArticle)
			{
				return;
			}

			if (string.IsNullOrEmpty(newMlfb))
			{
				throw new Exception("new mlfb is null or empty");
			}

			if (_currentIpcArticle.Mlfb == newMlfb)
			{
				return;
			}

			InvokeUpdateIpcMlfbCommand(newMlfb);
		}

		/// <summary>
		/// The flag is set before rebuilding so the view shows the undefined state if no presenter
		/// results. The explicit notification is needed because the private setter of
		/// IpcConfigurator raises none.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();

			IsAppModuleUndefine = true;

			_changeTrackingService.Manager.Attach(this, NotificationFilter);

			DefineIpcConfigurator(ConfiguratorModes.TechnicalCheck);

			if (null == IpcConfigurator)
			{
				return;
			}

			RaisePropertyChanged(() => IpcConfigurator);
			IsAppModuleUndefine = false;
		}

		/// <summary>
		/// Detaches from change tracking even when there is no presenter. Handlers are removed
		/// before disposing so the old presenter no longer calls back into this view model.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			if (null != _changeTrackingService)
			{
				_changeTrackingService.Manager.Detach(this);
			}

			if (null == IpcConfigurator)
			{
				return;
			}

			IpcConfigurator.Export -= OnIpcExport;
			IpcConfigurator.MlfbChanged -= OnMlfbChanged;
			IpcConfigurator.CreateIpcActionFire -= OnCreateIpcActionFire;
			IpcConfigurator.Dispose();
			IpcConfigurator = null;
		}

		/// <summary>
		/// Change-tracking callback: when the presenter's MLFB differs from the article's, the
		/// article's value is pushed to the presenter; equal values cause no call.
		/// </summary>
		public void ObserverSubjectUpdated(object sender, object arg)
		{
			if (null == IpcConfigurator)
			{
				return;
			}

			if (IpcConfigurator.CurrentMlfb != _currentIpcArticle.Mlfb)
			{
				IpcConfigurator.SetCurrentMlfb(_currentIpcArticle.Mlfb);
			}
		}

		#endregion Properties
	}
}
