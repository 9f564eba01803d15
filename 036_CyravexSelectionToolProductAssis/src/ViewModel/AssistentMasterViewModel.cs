#region Using Directives

using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.DesignPatterns;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.View;
using Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xaml;
using DeviceFamily = Cyravex.Business.SelectionTool.Model.DeviceFamily;
using TargetDeviceTypeSelectorViewModel = Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent.TargetDeviceTypeSelectorViewModel;

#endregion
namespace Cyravex.SelectionTool.Product.Assistent.ViewModel
{
	/// <summary>
	/// ViewModel for the master user control
	/// </summary>
	public class AssistentMasterViewModel : ModuleViewModelBase
	{
		#region Fields

		public new const string ApplikationModuleName = "Assistent";

		/// <summary>
		/// Holds a reference to the underlying master model
		/// </summary>
		private readonly AssistentModel _assistentModel;

		private bool _isPartOfDialog;

		private bool _refreshFromOuter;

		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the MasterViewModel class.
		/// </summary>
		public AssistentMasterViewModel(AssistentModel assistentModel) : base("Assistent")
		{
			_assistentModel = assistentModel;
		}

		#endregion

        #region DataContext related Properties
        public DeviceFamily SelectedDeviceFamily
        {
            get { return _assistentModel.CurrentDeviceFamily; }
            set
            {
                _assistentModel.CurrentDeviceFamily = value;
                // Changing the family invalidates the previous selection.
                _assistentModel.SelectedDeviceType = null;
                RaisePropertyChanged(() => SelectedDeviceFamily);
            }
        }

		/// <summary>
		/// The currently shown assistent or direct selector viewModel.
		/// </summary>
		public ModuleViewModelBase CurrentAssistentViewModel { get; set; }

		public bool AutoConfig
		{
			get
			{
				AssistentViewModel assistentViewModel = CurrentAssistentViewModel as AssistentViewModel;
				// Only the guided assistant supports automatic configuration; the direct selector
				// always reports false.
				return assistentViewModel != null && assistentViewModel.AutoConfig;
			}
		}

		public DelegateCommand CancelCommand { get; set; }

		/// <summary>
		/// Command which creates a device type
		/// </summary>
		public DelegateCommand CreateIdentifiableCommand { get; private set; }

		/// <summary>
		/// Command which executes the assistent
		/// </summary>
		public DelegateCommand NextCommand { get; private set; }
	    
		public bool IsPartOfDialog
		{
			get { return _isPartOfDialog; }
			set
			{
				_isPartOfDialog = value;
				RaisePropertyChanged(() => IsPartOfDialog);
			}
		}
		#endregion
		
	    #region Methods
        /// <summary>
        /// Releases all resources that this viewModel and the underlying viewModel uses.
        /// </summary>
        public override void Dispose()
        {
            Reset();
        }

		public event Action Canceled;
		
		public event Action Finshed;
		
        /// <summary>
        /// Resets this viewModel to its default state
        /// </summary>
        public override void Reset()
        {
            #region unregist events

            // Reset is a no-op until a Refresh has run, and while a device is being created from
            // the assistant, so Dispose during creation leaves handlers and commands in place.
            if (!_refreshFromOuter)
                return;

            if (_assistentModel != null)
                _assistentModel.PropertyChanged -= OnAssistentModelPropertyChanged;

            NextCommand = null;
            CreateIdentifiableCommand = null;
            CancelCommand = null;

            _isPartOfDialog = false;
            #endregion

            if (CurrentAssistentViewModel == null)
                return;

            var directDeviceCreator = CurrentAssistentViewModel as DirectDeviceSelectorContentViewModel;
            if (directDeviceCreator != null)
                directDeviceCreator.Model.PropertyChanged -= OnDirectDeviceCreatorModelPropertyChanged;

            CurrentAssistentViewModel.PropertyChanged -= OnAssistentViewModelChanged;
            CurrentAssistentViewModel.Reset();
            CurrentAssistentViewModel = null;
        }

        /// <summary>
        /// Refreshes an existing viewModel with new or updated data
        /// </summary>
        public void Refresh(DeviceFamily currentDeviceFamily, Project project)
        {
            base.Refresh();

            _refreshFromOuter = true;

            _assistentModel.Project = project;

            // The handler is removed before adding it so Refresh without a Reset in between
            // keeps a single subscription.
            _assistentModel.PropertyChanged -= OnAssistentModelPropertyChanged;
            _assistentModel.PropertyChanged += OnAssistentModelPropertyChanged;
            _assistentModel.CurrentDeviceFamily = currentDeviceFamily;

            CreateCommands();

            // The plant configurations family uses the direct selector with its own model; every
            // other family uses the guided assistant.
            if (currentDeviceFamily.Name == "PlantConfigurations")
            {
                var directDeviceSelectorModel = new DirectDeviceSelectorModel(_assistentModel.Logger,
                    _assistentModel.ProductService, _assistentModel.Messenger, _assistentModel.DialogService,_assistentModel.StatisticsService);

                // The handler is attached before the family is set so the change raised by setting
                // it already updates the create command.
                directDeviceSelectorModel.PropertyChanged += OnDirectDeviceCreatorModelPropertyChanged;
                directDeviceSelectorModel.Project = project;
                
                CurrentAssistentViewModel = new DirectDeviceSelectorContentViewModel(directDeviceSelectorModel, ApplikationModuleName);

                directDeviceSelectorModel.CurrentDeviceFamily = currentDeviceFamily;
                // The command was just rebuilt by CreateCommands, so its state is re-queried for
                // the new selector.
                CreateIdentifiableCommand.RaiseCanExecuteChanged();
            }
            else
            {
                CurrentAssistentViewModel = new AssistentViewModel(_assistentModel);
                RefreshAssistentViewModel();
            }
				
            RaisePropertyChanged(() => CurrentAssistentViewModel);
			RaisePropertyChanged(() => AutoConfig);
        }

	    public void Refresh(ModuleViewModelBase assistentViewModel, DeviceFamily currentDeviceFamily)
        {
            _refreshFromOuter = true;
            _assistentModel.PropertyChanged -= OnAssistentModelPropertyChanged;
            _assistentModel.PropertyChanged += OnAssistentModelPropertyChanged;
            _assistentModel.GetDeviceFamilies();
            _assistentModel.CurrentDeviceFamily = currentDeviceFamily;
            CurrentAssistentViewModel = assistentViewModel;
            RefreshAssistentViewModel();
            CreateCommands();
        }

        public void RefreshAssistentViewModel()
        {
            // The handler is removed before adding it so repeated calls keep a single
            // subscription.
            CurrentAssistentViewModel.Reset();
            CurrentAssistentViewModel.PropertyChanged -= OnAssistentViewModelChanged;
            CurrentAssistentViewModel.Refresh();
            CurrentAssistentViewModel.PropertyChanged += OnAssistentViewModelChanged;

            // The command may not exist yet when called from the second Refresh overload, which
            // creates commands afterwards.
            CreateIdentifiableCommand?.RaiseCanExecuteChanged();
        }
	    
		#endregion

		#region Help-Methods

		/// <summary>
		/// Defines the commands if the XAML-DataBinding to the viewModel is set up.
		/// </summary>
		private void CreateCommands()
		{
			CreateIdentifiableCommand = new DelegateCommand(OnCreateIdentifiableCommandExecute, OnCreateIdentifiableCommandCanExecute);
			NextCommand = new DelegateCommand(OnNextCommandExecute, OnNextCommandCanExecute);
			CancelCommand = new DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
			RaisePropertyChanged(() => CreateIdentifiableCommand);
			RaisePropertyChanged(() => NextCommand);
			RaisePropertyChanged(() => CancelCommand);
		}

		/// <summary>
		/// Notifies that the assistent is finished, otherwise resets this viewModel
		/// </summary>
		private void AssitentIsFinshed()
		{
			// With a listener the owner decides what happens next; without one this view model
			// resets itself.
			if (Finshed != null)
				Finshed();
			else
				Reset();
		}

		/// <summary>
		/// Gets all available deviceTypes from the given articleDeviceTypes beside the asinterface deviceTypes
		/// </summary>
		/// <param name="articleDeviceTypes">deviceTypes of an article</param>
		/// <returns>all available deviceTypes without the asinterface deviceTypes</returns>
		private static IEnumerable<DeviceType> GetAvailableDeviceTypes(IEnumerable<DeviceType> articleDeviceTypes)
		{
			// AS-Interface related types are never offered as targets for a master.
			return articleDeviceTypes.Where(
				deviceType => deviceType.Name != "AsInterface" && deviceType.Name != "AsInterfaceAccessories" && deviceType.Name != "AsInterfaceMaster");
		}

		/// <summary>
		/// Gets the DeviceType with which an Master should be created for an Article
		/// </summary>
		/// <param name="articleMlfb">Mlfb</param>
		/// <returns>Name of the selected asi master device type</returns>
		private string GetDeviceTypeForAsiMaster(string articleMlfb)
		{
			var deviceTypes =
				GetAvailableDeviceTypes(_assistentModel.ProductService.GetDeviceTypesForArticle(articleMlfb))
					.ToList();
			var deviceTypeNames = deviceTypes.Select(deviceType => deviceType.Name).ToList();

			if(!deviceTypes.Any())
				return string.Empty;

			// Only with more than one candidate does the user have to choose; with exactly one it
			// is used directly.
			if (deviceTypes.Count > 1)
			{
				var viewModel = new TargetDeviceTypeSelectorViewModel(ApplikationModuleName, deviceTypeNames);

				_assistentModel.DialogService.ShowModalDialog<TargetDeviceTypeSelectorWindow>(this, viewModel);
				// A cancelled dialog yields no device type unless a close already completed.
				if (viewModel.ExitSignal == CommandSignals.Cancel && !viewModel.IsFinished)
					return string.Empty;

				return viewModel.SelectedDeviceType;
			}
			return deviceTypes.FirstOrDefault()?.Name;
		}

		/// <summary>
		/// Creates a device for a selected identifiable in the assistent
		/// </summary>
		private void CreateFromAssistant()
		{
            var selectedIdentifiable = (AssistentResultItemViewModel)_assistentModel.SelectedDeviceType;
            var identifiable = selectedIdentifiable.Identifiable;
            // Cleared while the device is created so a Reset triggered meanwhile does nothing; it
            // is set again after creation, and also on an early return for a cancelled master
            // dialog.
            _refreshFromOuter = false;

            var deviceType = selectedIdentifiable.IdentifiableDeviceType;

			var isArticleId = _assistentModel.ProductService.IdIsArticle(identifiable);
			string referenceArticleMlfb = isArticleId ? identifiable : null;

		    if (deviceType == "AsInterfaceMaster")
		    {
			    // For an AS-Interface master the real device type comes from the article; when the
			    // identifiable is not an article the mlfb passed here is null.
			    deviceType = GetDeviceTypeForAsiMaster(referenceArticleMlfb);
				// An empty result means no usable device type or a cancelled choice, so no device
				// is created.
				if(string.IsNullOrEmpty(deviceType))
				{
					_refreshFromOuter = true;
					return;
				}
			}
			
			var alternativeArticleDeviceType = SolutionProductHelper.GetAlternativeArticleDeviceType(_assistentModel.ProductService ,deviceType, referenceArticleMlfb);
			// The alternative device type replaces the chosen one only when it is non-empty and
			// actually differs.
			if (!String.IsNullOrEmpty(alternativeArticleDeviceType) && alternativeArticleDeviceType != deviceType)
			{
				deviceType = alternativeArticleDeviceType;
			}
		    
            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(
                _assistentModel.ProductService,_assistentModel.Project,deviceType, referenceArticleMlfb);
            
			// Set again so the Reset that follows when no Finshed handler is attached really
			// unregisters everything.
			_refreshFromOuter = true;
			SendGoNextMessage();
            AssitentIsFinshed();
		}

		/// <summary>
		/// Creates a device for a selected deviceTtype in the DirectCreator
		/// </summary>
		private void CreateFromDirectSelector()
		{
			var directSelectorViewModel = (DirectDeviceSelectorContentViewModel)CurrentAssistentViewModel;
			var createSucces = directSelectorViewModel.Model.CreateDevice(this);
			if (!createSucces)
				return;

			_refreshFromOuter = true;
			SendGoNextMessage();
            AssitentIsFinshed();
		}


		/// <summary>
		/// Checks if the command is enables or disabled
		/// </summary>
		private bool OnCreateIdentifiableCommandCanExecute()
		{
            var directSelector = CurrentAssistentViewModel as DirectDeviceSelectorContentViewModel;
		    // In the direct selector a device type id must be chosen; in the assistant a selected
		    // device type.
		    if (directSelector != null)
		        return directSelector.Model.CurrentDeviceTypeId != null;
			return _assistentModel.SelectedDeviceType != null;
		}

		private void OnAssistentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "SelectedDeviceTypeChanged":
					CreateIdentifiableCommand?.RaiseCanExecuteChanged();
					break;
				case "CreateDeviceTypeCommand":
				{
					if(_assistentModel != null)
						CreateIdentifiableCommand.Execute().Wait();
					break;
				}
			}
		}


		private void OnAssistentViewModelChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "AutoConfig":
					RaisePropertyChanged(() => AutoConfig);
					break;
				case "DecisionGraphChanged":
					NextCommand.RaiseCanExecuteChanged();
					break;
			}
		}

		private static bool OnCancelCommandCanExecute()
		{
			return true;
		}

		private void OnCancelCommandExecute()
		{
			Canceled?.Invoke();
		}

		private bool OnNextCommandCanExecute()
		{
			return _assistentModel != null && AutoConfig;
		}

		/// <summary>
		/// Shows a message that no automatic configuration is available
		/// </summary>
		private void OnNextCommandExecute()
		{
			var assistentViewModel = CurrentAssistentViewModel as AssistentViewModel;
			if(assistentViewModel == null)
				throw new AssistentModuleException("current assistentViewModel isn't from type AssistentViewModel");

			var textProvider = _assistentModel.TextProvider;
			var messageBoxText = textProvider.GetText(@"Assistent.NoAutoConfigure.Message");
			var caption = textProvider.GetText(@"Assistent.NoAutoConfigure.Title");
			_assistentModel.DialogService.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}


		/// <summary>
		/// Called on TextChanged witch this <see cref="ViewModelBase"/> registers to the <see cref="TextProvider"/>.
		/// </summary>
		/// <param name="newCultureInfo">
		/// The new CultureInfo of the just refreshed Text.
		/// </param>
		protected override void OnTextChanged(CultureInfo newCultureInfo)
		{
			ModuleName = TextProvider.GetText("AssistentPortal");
		}

		#endregion

		#region HelpMethods

		/// <summary>
		/// Creates a device either from the direct selector or from the assistent
		/// </summary>
		private void OnCreateIdentifiableCommandExecute()
		{
			if (CurrentAssistentViewModel is DirectDeviceSelectorContentViewModel)
				CreateFromDirectSelector();
			else
				CreateFromAssistant();
		}

		private void OnDirectDeviceCreatorModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "SelectedIdentifiableChanged":
				case "CurrentDeviceTypeIdChanged":
				case "CurrentDeviceType":
					CreateIdentifiableCommand.RaiseCanExecuteChanged();
					break;
				case "CreateDeviceTypeCommand":
				{
					CreateIdentifiableCommand.Execute().Wait();
					break;
				}
			}
		}



		private void SendGoNextMessage()
		{
			if(_assistentModel == null)
				return;
			// The view model may be null when the module is not registered; the message is still
			// published.
			var aViewModel = _assistentModel.NavigationManager.GetViewModelForModule("ProjectDeviceProperties") as ViewModelBase; // might be null
			_assistentModel.Messenger.Publish(new GoNextTechMessage(this, aViewModel as ModuleViewModelBase, null));
		}
		
		#endregion
	}
}
