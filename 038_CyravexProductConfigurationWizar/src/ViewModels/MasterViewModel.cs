/*
 * Runs a filter-driven assistant that narrows the device types in a product definition graph and
 * creates the chosen one in a project. Refresh loads the selected business object, the graph and
 * the assistant groups, builds one shared ConfigurationWizardAssistentModel, wraps the groups as
 * RootCategories and wires up the selection list. Every later step reads the active filters back
 * from RootCategories through ConfigurationWizardAssistentHelper.GetFilterItems. Option changes,
 * search text and deletions refresh the selection list, and most of them also rebuild the result
 * view model and the per-option counts of the selected subgroup. The create command builds an IPC
 * device, publishes a go-next message, then raises Finished or resets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections.Generic;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels.Assistent;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using IpcHelper = Cyravex.Business.SelectionTool.Helper.IpcHelper;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels
{
    /// <summary>
    /// Module view model registered with the base under the literal "ConfigurationWizardAssistent".
    /// Model-dependent members stay null until Refresh has run, so commands and setters that use
    /// them need Refresh first.
    /// </summary>
    public class MasterViewModel : ModuleViewModelBase
    {
        /// <summary>
        /// Raised by AssistentIsFinished after the create command. When nothing subscribes, the
        /// assistant calls Reset instead.
        /// </summary>
        public event Action Finished;
        /// <summary>
        /// Holds the same text as the literal the constructor passes to the base class, but the
        /// constructor does not read this constant.
        /// </summary>
        public const string ApplikationModuleName = "ConfigurationWizardAssistent";
        private readonly IConfigurationWizardAssistantFilter _configurationWizardAssistantFilter;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly ILogger _logger;

        private ViewModelBase _additionalInformationArea;

        private AssistentResultViewModel _assistentResultViewModel;

        /// <summary>
        /// Shared state for the group, option, result, compare and properties view models. Each
        /// Refresh replaces it with a new instance.
        /// </summary>
        private ConfigurationWizardAssistentModel _configurationWizardAssistentModel;

        private bool _isPartOfDialog;

        /// <summary>
        /// Cached across Refresh calls. Only Reset clears it, so a later Refresh can fetch a new
        /// graph.
        /// </summary>
        private IXGraph _productDefinitionGraph;

        private IProductService _productService;

        private PropertiesViewModel _propertiesArea;

        private ObservableCollection<GroupViewModel> _rootCategories;

        private string _searchTextBoxText;

        private ViewModelBase _selectedAdditionalInfoArea;

        /// <summary>
        /// Cached like the graph above. Refresh asks the service only while this is null.
        /// </summary>
        private IBusinessObject _selectedBusinessObject;

        private GroupViewModel _selectedGroup;

        private GroupViewModel _selectedSubGroup;

        private SelectionListViewModel _selectionListViewModel;

        private CompareChooserViewModel _technicalCompareArea;

        /// <summary>
        /// Commands are created here so that views can bind before Refresh. Their handlers need the
        /// model that Refresh builds.
        /// </summary>
        public MasterViewModel(ITextAppComponent translationManager, IConfigurationWizardService configurationWizardService, IConfigurationWizardAssistantFilter configurationWizardAssistantFilter, ILogger logger) : base("ConfigurationWizardAssistent")
        {
            TranslationManager = translationManager;
            _configurationWizardService = configurationWizardService;
            _configurationWizardAssistantFilter = configurationWizardAssistantFilter;
            _logger = logger;

            CreateCommands();
        }

        public ViewModelBase AdditionalInformationArea
        {
            get
            {
                return _additionalInformationArea;
            }
            set
            {
                _additionalInformationArea = value;
                RaisePropertyChanged(() => AdditionalInformationArea);
            }
        }

        public AssistentResultViewModel AssistentResultViewModel
        {
            get
            {
                return _assistentResultViewModel;
            }
            set
            {
                _assistentResultViewModel = value;
                RaisePropertyChanged(() => AssistentResultViewModel);
            }
        }

        public DelegateCommand CreateIdentifiableCommand { get; private set; }
        public DelegateCommand DeleteButtonClick { get; private set; }

        public bool IsPartOfDialog
        {
            get
            {
                return _isPartOfDialog;
            }
            set
            {
                _isPartOfDialog = value;
                RaisePropertyChanged(() => IsPartOfDialog);
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and then cached for the life of this
        /// instance.
        /// </summary>
        private IProductService ProductService
        {
            get { return _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>()); }
        }

        public PropertiesViewModel PropertiesArea
        {
            get
            {
                return _propertiesArea;
            }
            private set
            {
                _propertiesArea = value;
                RaisePropertyChanged(() => PropertiesArea);
            }
        }

        /// <summary>
        /// Created on first read and never replaced, so bindings keep the same collection. Reset
        /// clears it in place.
        /// </summary>
        public ObservableCollection<GroupViewModel> RootCategories
        {
            get { return _rootCategories ?? (_rootCategories = new ObservableCollection<GroupViewModel>()); }
        }

        /// <summary>
        /// The getter ignores _searchTextBoxText. It reads the "Value" property of the search entry
        /// in the selection list, so it returns null when no entry exists or the value isn't a
        /// string. SelectionListViewModel must be set before either accessor runs.
        /// </summary>
        public string SearchTextboxText
        {
            get
            {
               object searchObjectValue = SelectionListViewModel.GetSearchObject()?.Option.Properties.GetKeyValue("Value");
                return searchObjectValue as string;
            }
            set
            {
                _searchTextBoxText = value;

                // Three cases follow. With no entry, one is created, even for a null or empty
                // value. With an entry and an empty value, the entry is removed. Otherwise the
                // entry's value is replaced. Example: typing "ab" creates the entry, clearing the
                // box removes it, and typing again creates a new one.
                SelectionListItemViewModel searchItemViewModel = SelectionListViewModel.GetSearchObject();
                if (searchItemViewModel == null)
                {
                    // the search object not exist, so create new one
                    SearchOption searchOption = new SearchOption("ASS.SA.5");
                    searchOption.Properties.SetKeyValue("Value", _searchTextBoxText);

                    // Group, category and option all share the id that OnDeleteSelectionGroup
                    // later checks to recognise this entry as the search box.
                    SelectionGroup searchGroup = new SelectionGroup("ASS.SA.5", "Filter", "UnVisible");
                    SelectionCategory category = new SelectionCategory("ASS.SA.5", "", "");
                    var searchItem = new SelectionListItemViewModel(searchGroup.SelectionTypeId, category.SelectionTypeId, searchOption);
                    // Routes the entry's delete action to OnDeleteSelectionGroup, which then sets
                    // this property to null.
                    searchItem.DeleteSelectionGroup += this.OnDeleteSelectionGroup;
                    SelectionListViewModel.SelectionOptionList.Add(searchItem);
                }
                else if (String.IsNullOrEmpty(value)){
                    SelectionListViewModel.SelectionOptionList.Remove(searchItemViewModel);
                }
                else{
                    // the search object alreay exist, so just change the value
                    searchItemViewModel.Option.Properties.SetKeyValue("Value", _searchTextBoxText);
                }
                // Only the selection list is refreshed here. The device result is rebuilt
                // elsewhere, through the selection list's UpdateResultBySearchObject event.
                SelectionListViewModel.RefreshSelectionList(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories));
                RaisePropertyChanged(() => SearchTextboxText);
            }
        }

        public ViewModelBase SelectedAdditionalInfoArea
        {
            get
            {
                return _selectedAdditionalInfoArea;
            }
            set
            {
                _selectedAdditionalInfoArea = value;
                RaisePropertyChanged(() => SelectedAdditionalInfoArea);
            }
        }

        public GroupViewModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                // Lets the newly chosen group update itself. A null value is allowed and skips the
                // refresh.
                _selectedGroup?.Refresh();
                RaisePropertyChanged(() => SelectedGroup);
            }
        }

        public GroupViewModel SelectedSubGroup
        {
            get
            {
                return _selectedSubGroup;
            }
            set
            {
                // Options for a subgroup are loaded from the graph only the first time it is
                // selected with an empty list. After that, its per-option result counts are
                // recomputed.
                _selectedSubGroup = value;

                if (_selectedSubGroup != null)
                {
                    if (_selectedSubGroup.SelectionOptionList == null || !_selectedSubGroup.SelectionOptionList.Any())
                    {
                        // Each loaded option is wired to OnUpdateFilterResult by
                        // GetSelectionOptionViewModel.
                        _selectedSubGroup.SelectionOptionList.Add(GetSelectionOptionViewsModels(_productDefinitionGraph, _selectedSubGroup.Group));
                    }
                }

                // Called for a null subgroup as well; SetResultAmountsByFilter returns early in
                // that case.
                SetResultAmountsByFilter(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories));
                RaisePropertyChanged(() => SelectedSubGroup);
            }
        }

        public SelectionListViewModel SelectionListViewModel
        {
            get
            {
                return _selectionListViewModel;
            }
            set
            {
                _selectionListViewModel = value;
                RaisePropertyChanged(() => SelectionListViewModel);
            }
        }

        public DelegateCommand<SelectionOptionViewModel> SelectionOptionChangedCommand { get; private set; }
        public DelegateCommand ShowPropertiesCommand { get; private set; }
        public DelegateCommand ShowTechnicalCompareCommand { get; private set; }

        public CompareChooserViewModel TechnicalCompareArea
        {
            get
            {
                return _technicalCompareArea;
            }
            set
            {
                _technicalCompareArea = value;
                RaisePropertyChanged(() => TechnicalCompareArea);
            }
        }

        public ITextAppComponent TranslationManager { get; set; }

        private void AssistentIsFinished()
        {
            // An external owner, such as a hosting dialog, takes over when subscribed. Otherwise
            // the assistant clears itself for its next use.
            if (Finished != null)
            {
                Finished();
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// Needs both TechnicalCompareArea and PropertiesArea, so it works only after
        /// CreateAssistentModules. The selection is cleared first, so any PropertyChanged raised by
        /// the flag changes finds no selected area in OnAdditionalInfoClosed and doesn't call back
        /// here.
        /// </summary>
        private void CloseAdditionalInfo()
        {
            SelectedAdditionalInfoArea = null;
            TechnicalCompareArea.IsAdditionalInfoOpen = false;
            PropertiesArea.IsAdditionalInfoOpen = false;
        }

        /// <summary>
        /// Both areas report closing through PropertyChanged, which OnAdditionalInfoClosed watches.
        /// </summary>
        private void CreateAssistentModules()
        {
            TechnicalCompareArea = new CompareChooserViewModel(_configurationWizardAssistentModel);
            TechnicalCompareArea.PropertyChanged += OnAdditionalInfoClosed;

            PropertiesArea = new PropertiesViewModel(_configurationWizardAssistentModel);
            PropertiesArea.PropertyChanged += OnAdditionalInfoClosed;
        }

        /// <summary>
        /// The properties and compare commands are always enabled. CreateIdentifiableCommand is
        /// re-evaluated through RaiseCanExecuteChanged when the selected device type changes and
        /// after each result refresh.
        /// </summary>
        private void CreateCommands()
        {
            SelectionOptionChangedCommand = new DelegateCommand<SelectionOptionViewModel>(OnSelectionOptionChangedCommandExecute);
            ShowPropertiesCommand = new DelegateCommand(OnPropertiesCommandExecute, () => { return true; });
            ShowTechnicalCompareCommand = new DelegateCommand(OnTechnicalCompareCommandExecute, () => { return true; });
            DeleteButtonClick = new DelegateCommand(OnDeleteButtonClick);
            CreateIdentifiableCommand = new DelegateCommand(OnCreateIdentifiableCommandExecute, OnCreateIdentifiableCommandCanExecute);
        }

        /// <summary>
        /// Only IPC device types are accepted; any other type throws. An explicit mlfb is used as
        /// given. Without one, the helper derives an initial article from the current filters. The
        /// command is executed against the model's project.
        /// </summary>
        private void CreateDevice(string deviceTypeId, string mlfb)
        {
            if (!IpcHelper.IsIpc(ProductService,deviceTypeId))
            {
                throw new ConfigurationWizardAssistentException("DeviceFamily not currently supported by module logic!");
            }

            var productDefinitionGraph = _configurationWizardAssistentModel.ProductDefinitionGraph as IProductDefinitionGraph;
            var configurationWizardAssistantFilterItems = ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories);
            var logger = _configurationWizardAssistentModel.Logger;

            var initialArticleMlfb = mlfb ?? ConfigurationWizardAssistentHelper.GetInitialIpcArticleMlfb(deviceTypeId,productDefinitionGraph, configurationWizardAssistantFilterItems, logger, ProductService);

            CreateIpcCommand createIpcCommand = new CreateIpcCommand();
            createIpcCommand.Target = _configurationWizardAssistentModel.Project;
            createIpcCommand.DeviceType = deviceTypeId;
            createIpcCommand.Mlfb = initialArticleMlfb;
            createIpcCommand.Execute(null);
        }

        private SelectionOptionViewModel GetSelectionOptionViewModel(IBusinessObject selectionOption)
        {
            // The as-cast hands null to the view model when the object isn't a SelectionOption.
            var result = new SelectionOptionViewModel(selectionOption as SelectionOption, _configurationWizardAssistentModel);
            result.UpdateFilterResult += OnUpdateFilterResult;
            return result;
        }

        /// <summary>
        /// The service returns pairs, and only the second item, the option, is used. The sequence
        /// is lazy, so each enumeration builds new view models and subscribes them again.
        /// </summary>
        private IEnumerable<SelectionOptionViewModel> GetSelectionOptionViewsModels(IXGraph productDefinitionGraph,
            IBusinessObject selectedSubGroup)
        {
            return _configurationWizardService
                .GetSelectionOptionFromAssistantGroup(productDefinitionGraph, selectedSubGroup)
                .Select(optionInformations => optionInformations.Item2)
                .Select(GetSelectionOptionViewModel);
        }

        private void OnAdditionalInfoClosed(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on either area triggers this check. The panel closes only when
            // the displayed area is of a given type and that area's own open flag is false.
            // Example: compare shown, compare flag set to false, so the panel closes and the
            // compare boxes hide.
            if ((SelectedAdditionalInfoArea as Assistent.CompareChooserViewModel != null && TechnicalCompareArea.IsAdditionalInfoOpen == false)
                || SelectedAdditionalInfoArea as Assistent.PropertiesViewModel != null && PropertiesArea.IsAdditionalInfoOpen == false)
            {
                CloseAdditionalInfo();
                AssistentResultViewModel.ShowCompareBoxes = false;
            }
        }

        private void OnConfigurationWizardAssistentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The model raises these names as signals. A device-type change re-queries the
                // create command's availability, and a create request runs the command.
                case nameof(ConfigurationWizardAssistentModel.SelectedDeviceTypeChanged):
                    CreateIdentifiableCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(ConfigurationWizardAssistentModel.CreateDeviceTypeCommand):
                    // Execute returns a task; Wait blocks the calling thread until the creation,
                    // navigation and finish steps complete.
                    CreateIdentifiableCommand.Execute().Wait();
                    break;
            }
        }

        /// <summary>
        /// The selected device type must be an AssistentResultItemViewModel, or the cast throws.
        /// DeviceType is preferred, with Identifiable as fallback. The command is enabled only when
        /// that id is one of the DeviceTypes constants.
        /// </summary>
        private bool OnCreateIdentifiableCommandCanExecute()
        {
            if (_configurationWizardAssistentModel.SelectedDeviceType == null)
            {
                return false;
            }

            var resultItemViewModel = (AssistentResultItemViewModel)_configurationWizardAssistentModel.SelectedDeviceType;
            var createViewModel = resultItemViewModel.DeviceType ?? resultItemViewModel.Identifiable;

            return DeviceTypes.GetConstants().Contains(createViewModel);
        }

        /// <summary>
        /// Same selection rules as the can-execute check. Device creation is skipped for an id
        /// outside the constants, but navigation and finishing still happen.
        /// </summary>
        private void OnCreateIdentifiableCommandExecute()
        {
            if (_configurationWizardAssistentModel.SelectedDeviceType == null)
            {
                return;
            }

            var resultItemviewModel = (AssistentResultItemViewModel)_configurationWizardAssistentModel.SelectedDeviceType;
            var createViewModel = resultItemviewModel.DeviceType ?? resultItemviewModel.Identifiable;
            var mlfb = resultItemviewModel.Mlfb;

            if (DeviceTypes.GetConstants().Contains(createViewModel))
            {
            CreateDevice(createViewModel, mlfb);
            }

            // Navigation is published before Finished or Reset runs, because Reset would clear the
            // state that the selected device type comes from.
            SendGoNextMessage();
            AssistentIsFinished();
        }

        /// <summary>
        /// Clears every option value in the selected subgroup, then rebuilds the result.
        /// SelectedSubGroup must not be null.
        /// </summary>
        private void OnDeleteButtonClick()
        {
            foreach (var selectedValue in SelectedSubGroup.SelectionOptionList)
            {
                selectedValue.Value = null;
            }

            // Passing the first option reruns the boolean check-state logic and refreshes the
            // selection list. If the subgroup has no options, this step is skipped.
            var firstOption = SelectedSubGroup.SelectionOptionList.FirstOrDefault();
            if (firstOption != null)
            {
                OnSelectionOptionChangedCommandExecute(firstOption);
            }
            RefreshResult();
        }

        /// <summary>
        /// First looks for an active filter with the deleted option's name. If none is found, it
        /// falls back to the search entry's option. SingleOrDefault throws if two active filters
        /// share that name.
        /// </summary>
        private void OnDeleteSelectionGroup(SelectionOption selectionOption)
        {
            var searchFilterItem = SelectionListViewModel.GetSearchObject();
            var filterItem = ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories)
                .SingleOrDefault(filerItem => filerItem.Name == selectionOption.Name) ?? searchFilterItem?.Option;

            if (null == filterItem)
            {
                return;
            }

            // detect TextBoxOption
            if (filterItem.SelectionTypeId == "ASS.SA.5")
            {
                // Goes through the setter. The entry exists and the value is null, so it is
                // removed from the list and the list is refreshed.
                SearchTextboxText = null;
            }
            else
            {
                // Ordinary filters are cleared by removing their stored value rather than the
                // option itself.
                filterItem.Properties.Remove("Value");
            }
            SelectionListViewModel.RefreshSelectionList(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories));
            RefreshResult();
        }

        /// <summary>
        /// Works as a toggle. If the properties panel was open, it only closes. Otherwise a new
        /// PropertiesViewModel is created each time, subscribed for closing and shown.
        /// </summary>
        private void OnPropertiesCommandExecute()
        {
            var isAdditionalInfoOpen = PropertiesArea.IsAdditionalInfoOpen;
            CloseAdditionalInfo();
            if (isAdditionalInfoOpen)
            {
                return;
            }

            PropertiesArea = new PropertiesViewModel(_configurationWizardAssistentModel)
            {
                IsAdditionalInfoOpen = true
            };
            PropertiesArea.PropertyChanged += OnAdditionalInfoClosed;

            SelectedAdditionalInfoArea = PropertiesArea;
        }

        /// <summary>
        /// Only boolean options are handled. LastCheckState true with a value clears the value and
        /// the state, so a second click unchecks. LastCheckState false with a value records it as
        /// checked. A null value changes nothing. Only the selection list is refreshed here, not
        /// the result.
        /// </summary>
        private void OnSelectionOptionChangedCommandExecute(SelectionOptionViewModel selectionOptionViewModel)
        {
            if (!(selectionOptionViewModel.Option is BooleanOption))
            {
                return;
            }

            // if value true and new value false or true
            if (selectionOptionViewModel.LastCheckState && selectionOptionViewModel.Value != null)
            {
                selectionOptionViewModel.Value = null;
                    selectionOptionViewModel.LastCheckState = false;
            }
                // else if value false and new value false or true
            else if (!selectionOptionViewModel.LastCheckState && selectionOptionViewModel.Value != null)
            {
                selectionOptionViewModel.LastCheckState = true;
            }

            ConfigurationWizardAssistentHelper.SetOptionsSelected(RootCategories);
            // Tolerates a missing selection list, for example before Refresh has created one.
            SelectionListViewModel?.RefreshSelectionList(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories));
        }

        /// <summary>
        /// Resets the device chosen for comparison and flips the compare boxes, even when the panel
        /// is closing. It then toggles like the properties command but reuses the existing
        /// TechnicalCompareArea and refreshes it.
        /// </summary>
        private void OnTechnicalCompareCommandExecute()
        {
            _configurationWizardAssistentModel.DeviceSelectedInTechnicalCompare = String.Empty;
            AssistentResultViewModel.ShowCompareBoxes = !AssistentResultViewModel.ShowCompareBoxes;

            var isAdditionalInfoOpen = TechnicalCompareArea.IsAdditionalInfoOpen;
            CloseAdditionalInfo();
            if (isAdditionalInfoOpen)
            {
                return;
            }
            TechnicalCompareArea.IsAdditionalInfoOpen = true;
            PropertiesArea.PropertyChanged += OnAdditionalInfoClosed;
            TechnicalCompareArea.Refresh();

            SelectedAdditionalInfoArea = TechnicalCompareArea;
        }

        /// <summary>
        /// Called by each option view model when its value changes, so both the list and the result
        /// follow the new filters.
        /// </summary>
        private void OnUpdateFilterResult()
        {
            SelectionListViewModel.RefreshSelectionList(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories));
            RefreshResult();
        }

        /// <summary>
        /// Filters device types by the active filters, logs the performance requirement those
        /// filters imply, and keeps only types whose localized text contains the search text. The
        /// list is replaced in place, and every item carries the same requirement.
        /// </summary>
        private void OnUpdateResultBySearchObject(SelectionOption selectionOption)
        {
            if (null == selectionOption)
            {
                return;
            }

            var currentFilterSelection = ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories).ToList();


            IEnumerable<IBusinessObject> filteredArticleTypes =
                    _configurationWizardAssistantFilter.GetDeviceTypesByFilterItems(_productDefinitionGraph, currentFilterSelection);

            var optionPropertieFilter = _configurationWizardAssistantFilter.GetActiveOptionToFilterItemMap(_productDefinitionGraph, currentFilterSelection);
            var performanceRequirement = IpcAssistentPerformanceCalculationHelper.CalculatePerformanceRequirementForFilterSettings(optionPropertieFilter);
            _configurationWizardAssistentModel.Logger.Info("Performance requirement for current filter settings: " + performanceRequirement, this);

            // string.Contains is ordinal and case-sensitive, so the search "ipc" does not match a
            // text containing "IPC".
            var selectFilter = filteredArticleTypes.Where(deviceType => _configurationWizardService.GetLocaleText(deviceType.Name, TextTypes.Text).Contains(SearchTextboxText));
            AssistentResultViewModel.DeviceTypeList.Clear();
            AssistentResultViewModel.DeviceTypeList.AddRange(selectFilter.Select((newResult) => new Assistent.AssistentResultItemViewModel(newResult.Name, newResult.Name, performanceRequirement, _configurationWizardAssistentModel, _configurationWizardService)));

            RaisePropertyChanged(() => AssistentResultViewModel.DeviceTypeList);
        }

        /// <summary>
        /// Returns quietly when no business object or no assistant groups are found. The project
        /// comes from the state machine when a device family is selected, otherwise from the
        /// default project, and a missing project throws. RootCategories is not cleared here, so
        /// calling Refresh again without Reset appends the groups again.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Get model from service
            if (_selectedBusinessObject == null)
            {
                _selectedBusinessObject = _configurationWizardService.GetSelectedBusinessObject();
            }

            if (_selectedBusinessObject == null)
            {
                return;
            }

            if (_productDefinitionGraph == null)
            {
                // Whether the graph was newly created is not needed, so the out value is
                // discarded.
                _productDefinitionGraph = _configurationWizardService.GetProductDefinitionGraph(_selectedBusinessObject, out bool _);
            }

            // Falls back to the graph of a model built by an earlier Refresh when the service
            // returns none.
            if (_productDefinitionGraph == null && _configurationWizardAssistentModel != null)
            {
                this._productDefinitionGraph = _configurationWizardAssistentModel.ProductDefinitionGraph;
            }

            var assistantGroups = _configurationWizardService.GetAssistantGroups(_productDefinitionGraph);
            if (assistantGroups == null)
            {
                return;
            }

            ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            var stateMachine = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            Project project = solutionGraph.GetDefaultProject();

            if (stateMachine.GetCurrentState() is DeviceFamilySelectedState)
            {
                project = ((DeviceFamilySelectedState)stateMachine.GetCurrentState()).Project;
            }

            if (project == null)
            {
                throw new ConfigurationWizardAssistentException("No Project selected");
            }

            // A new model is built on every call, and its PropertyChanged feeds the create
            // command.
            _configurationWizardAssistentModel = new ConfigurationWizardAssistentModel(_configurationWizardService, _productDefinitionGraph, ProductService, _logger) { Project = project };
            _configurationWizardAssistentModel.SetDeviceFamily();
            _configurationWizardAssistentModel.PropertyChanged += OnConfigurationWizardAssistentModelPropertyChanged;
            foreach (var assistantGroup in assistantGroups)
            {
                RootCategories.Add(new GroupViewModel(assistantGroup, _configurationWizardAssistentModel));
            }

            if (RootCategories.Any())
            {
                SelectedGroup = RootCategories.FirstOrDefault();
            }

            // The selection list survives Refresh until Reset sets it to null. The two handlers
            // below are attached on every call.
            if (SelectionListViewModel == null)
            {
                SelectionListViewModel = new SelectionListViewModel(ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories), _configurationWizardAssistentModel);
            }

            SelectionListViewModel.DeleteSelectionGroup += this.OnDeleteSelectionGroup;
            SelectionListViewModel.UpdateResultBySearchObject += this.OnUpdateResultBySearchObject;
            // RefreshResult runs before CreateAssistentModules, so the result view model exists
            // before the compare and properties areas are built.
            RefreshResult();
            CreateAssistentModules();
        }

        /// <summary>
        /// Replaces the result view model on every call. The performance flag is set on the model
        /// before the result is refreshed, so the result can use it. Then subgroup counts, option
        /// selection marks and the create command's state are updated.
        /// </summary>
        private void RefreshResult()
        {
            AssistentResultViewModel = new AssistentResultViewModel(_configurationWizardAssistentModel);

            var activeFilterSelections = ConfigurationWizardAssistentHelper.GetFilterItems(RootCategories).ToList();

            // True when at least one active filter maps to a performance option in the graph. It
            // is false when there are no filters.
            var anySelectionIsPerformance = activeFilterSelections
                .Select(fo => ConfigurationWizardAssistentHelper.GetOptionFromFilterSetting(fo, _productDefinitionGraph as IProductDefinitionGraph))
                .Any(opt => IpcAssistantPropertiesHelper.IsPerformanceOption(opt));

            _configurationWizardAssistentModel.ContainsPerformanceOption = anySelectionIsPerformance;

            AssistentResultViewModel.Refresh(activeFilterSelections, _configurationWizardAssistantFilter, _productDefinitionGraph, _configurationWizardAssistentModel.ConfigurationWizardService);

            SetResultAmountsByFilter(activeFilterSelections);

            ConfigurationWizardAssistentHelper.SetOptionsSelected(RootCategories);

            RaisePropertyChanged(() => AssistentResultViewModel);

            CreateIdentifiableCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Groups are disposed before the collection is cleared. The selected group and
        /// IsPartOfDialog are reset through their fields, so no change notification is raised for
        /// them. The model, the result view model and the compare and properties areas are kept.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            foreach (var route in this.RootCategories)
            {
                route.Dispose();
            }

            RootCategories.Clear();
            _selectedGroup = null;
            _productDefinitionGraph = null;
            _selectedBusinessObject = null;

            _isPartOfDialog = false;

            AdditionalInformationArea?.Dispose();
            AdditionalInformationArea = null;
            SelectionListViewModel = null;
        }

        private void SendGoNextMessage()
        {
            // Looks up the "ProjectDeviceProperties" module as the navigation target. The as-cast
            // passes null when that view model isn't a ModuleViewModelBase.
            ViewModelBase navigationViewModel = ServiceHelper.NavigationManager.GetViewModelForModule("ProjectDeviceProperties");
            ServiceHelper.Messenger.Publish(new GoNextTechMessage(this, navigationViewModel as ModuleViewModelBase, null));
        }

        /// <summary>
        /// For each option of the selected subgroup, counts the device types matching the current
        /// filters plus that option. Example: filters {A,B} and option B give a count for {A,B},
        /// because Distinct drops the duplicate, while option C gives a count for {A,B,C}.
        /// </summary>
        private void SetResultAmountsByFilter(IEnumerable<SelectionOption> currentFilterOptions)
        {
            if (this.SelectedSubGroup == null)
            {
                return;
            }

            // Materialised once, because the list is copied for every option in the loop.
            var currentFilterOptionsList = (currentFilterOptions as IList<SelectionOption>) ?? currentFilterOptions.ToList();

            var currentValueConfigurations = (IList<SelectionOptionViewModel>)SelectedSubGroup.SelectionOptionList ?? SelectedSubGroup.SelectionOptionList.ToList();
            var currentValueConfigurationsWithOptionCounts = new ObservableCollection<SelectionOptionViewModel>();
            for (var i = 0; i < currentValueConfigurations.Count(); ++i)
            {
                var necessaryOptions = new List<SelectionOption>(currentFilterOptionsList)
                {
                    currentValueConfigurations[i].Option
                };
                necessaryOptions = necessaryOptions.Distinct().ToList();
                var result = this._configurationWizardAssistentModel.GetFilteredDeviceTypesCount(_configurationWizardAssistantFilter, necessaryOptions);
                var viewModel = currentValueConfigurations[i];
                viewModel.IdentifiablesResultCount = result;
                currentValueConfigurationsWithOptionCounts.Add(viewModel);
            }

            // A new collection with the same view models replaces the old list, so bindings to the
            // list see the updated counts.
            SelectedSubGroup.SelectionOptionList = currentValueConfigurationsWithOptionCounts;
        }
    }
}
