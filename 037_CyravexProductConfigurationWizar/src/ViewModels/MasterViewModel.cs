namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Base.Services;
    using Base.Text;
    using Base.Windows.Prism.Dialogs;
    using Base.Windows.Prism;
    using Business.Model;
    using Core;
    using Graph;
    using Microsoft.Practices.Prism.Commands;
    using Collections.Generic;
    using DesignPatterns;
    using Windows.Prism;
    using Cyravex.Base.Locale;

    /// <summary>
    /// MasterViewModel to handle the basic data for the master-detail-view
    /// </summary>
    public partial class MasterViewModel : ModuleViewModelBase, IObserver
    {
        private const string RestorePreviousSelectionErrorText = "ConfigurationWizard.Initialization.RestorePreviousSelectionErrorText";
        private const string RestorePreviousSelectionErrorTitle = "ConfigurationWizard.Initialization.RestorePreviousSelectionErrorTitle";
        
        /// <summary> Text to identify the text for KompaTool's link </summary>
        private const string KompaToolTextId = "KompaTool.Link.Description";

        /// <summary> Base url for the KompaTool </summary>
        private const string BasisKompaToolUrl = "http://support.example/kompatool/index.html?lang=";

        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IDialogService _dialogService;
        private readonly ILocaleAppComponent _localeAppComponent;

        // additional info
        private ViewModelBase _additionalInformationArea;

        private ConfigurationWizardModel _configurationWizardModel;

        /// <summary>
        /// If there are visible articles
        /// </summary>
        private bool _hasArticles;

        private bool _isAssistent;

        /// <summary> If this appmodule is used as a part of SelectionWizard dialog </summary>
        private bool _isPartOfDialog;

        /// <summary>
        /// If there is something to display
        /// </summary>
        private bool _noData;

        /// <summary>
        /// We need the graph for the update
        /// </summary>
        private IXGraph _productDefinitionGraph;

        /// <summary>
        /// Collection of the rootGroups
        /// </summary>
        private ObservableCollection<GroupViewModel> _rootGroups;

        private bool _refreshFromOuter = true;

        /// <summary>
        /// To load the data we need the select BusinessObject
        /// </summary>
        private IBusinessObject _selectedBusinessObject;

        /// <summary>
        /// The selectedGroup in the UI
        /// </summary>
        private GroupViewModel _selectedGroup;

        private bool _showGoToOrderList;

        public MasterViewModel(ITextAppComponent translationManager, IConfigurationWizardService configurationWizardService, IDialogService dialogService, ILocaleAppComponent localeAppComponent)
            : base(configurationWizardService.ApplicationName)
        {
            TranslationManager = translationManager;
            _configurationWizardService = configurationWizardService;
            _dialogService = dialogService;
            _localeAppComponent = localeAppComponent;
        }

        /// <summary>
        /// Creates a view model that uses the configuration wizard service of another one
        /// </summary>
        /// <param name="masterViewModel">The view model to take the service from.</param>
        public MasterViewModel(MasterViewModel masterViewModel)
            : base(masterViewModel._configurationWizardService.ApplicationName)
        {
            _configurationWizardService = masterViewModel._configurationWizardService;
            TranslationManager = masterViewModel.TranslationManager;
            _dialogService = masterViewModel._dialogService;
            _localeAppComponent = masterViewModel._localeAppComponent;
        }

        /// <summary> Gets or sets the additional info area view. </summary>
        /// <value> The additional information area. </value>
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

        /// <summary>
        /// Gets the ParticalNumbers to display
        /// </summary>
        /// <value>
        /// The ParticalNumbers
        /// </value>
        public IEnumerable<OrderedArticleViewModel> Articles
        {
            // Reading this property has a side effect: HasArticles is cleared first and set to
            // true only when a non-empty ordered list comes back, so every null return leaves
            // HasArticles false and raises IsSoftwareDevice as well.
            get
            {
                HasArticles = false;
                if (_configurationWizardService == null || _productDefinitionGraph == null)
                {
                    return null;
                }

                // only in free configuration mode the other calculation is relevant
                IEnumerable<IArticle> articles = IsAssistent
                    ? _configurationWizardService.GetArticles(_productDefinitionGraph)
                    : _configurationWizardService.GetArticles(_productDefinitionGraph, _selectedBusinessObject);
                if (articles == null || !articles.Any())
                {
                    return null;
                }

                // order al articles
                IEnumerable<OrderedArticleViewModel> orderedArticles =
                    articles.GroupBy(art => art.Mlfb).Select(
                        newGroupArt => new OrderedArticleViewModel(newGroupArt.Key, newGroupArt));

                {
                    HasArticles = true;
                    return orderedArticles.OrderBy(articleV => articleV.Mlfb);
                }
            }
        }

        /// <summary>
        /// DelegateCommand to cancel
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// DelegateCommand to create an Identifiable
        /// </summary>
        public DelegateCommand CreateIdentifiableCommand { get; private set; }

        public DelegateCommand GoToOrderListCommand { get; set; }

        /// <summary>
        /// If there are visible articles
        /// </summary>
        public bool HasArticles
        {
            get
            {
                return _hasArticles;
            }
            set
            {
                _hasArticles = value;
                RaisePropertyChanged(() => HasArticles);

                // only for singleDeviceMode
                RaisePropertyChanged(() => IsSoftwareDevice);
            }
        }

        public bool IsAssistent
        {
            get
            {
                return _isAssistent;
            }

            set
            {
                _isAssistent = value;
                RaisePropertyChanged(() => IsAssistent);
            }
        }

        /// <summary> Gets or sets a value indicating whether part of dialog. </summary>
        /// <value> True if is part of dialog, false if not. </value>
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

        public bool IsSoftwareDevice
        {
            get
            {
                return HasArticles && CheckIsSoftwareDevice();
            }
        }

        public List<Tuple<string, string>> Links
        {
            get
            {
                return GetLocalizedKompaToolLink();
            }
        }

        /// <summary>
        /// If there is something to display
        /// </summary>
        public bool NoData
        {
            get
            {
                return _noData;
            }

            set
            {
                _noData = value;
                RaisePropertyChanged(() => NoData);
            }
        }

        /// <summary>
        /// Getter to extract the definition
        /// </summary>
        /// <value>
        /// The definition.
        /// </value>
        public IBusinessObject ProductDefinition
        {
            get
            {
                return _configurationWizardService.GetProductDefinition(_productDefinitionGraph);
            }
        }

        /// <summary>
        /// Gets the RootGroups but init if they are null
        /// </summary>
        /// <value>RootGroups</value>
        public ObservableCollection<GroupViewModel> RootGroups
        {
            get
            {
                return _rootGroups ?? (_rootGroups = new ObservableCollection<GroupViewModel>());
            }
        }

        /// <summary>
        /// Gets or sets the selected group
        /// </summary>
        /// <value>The SelectedGroup</value>
        public GroupViewModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }

            set
            {
                // When the group being left points on to value as its original next group, but its
                // current next group differs, the selection is not stored at all. The old group's
                // go-next-area command runs instead and the setter returns without raising
                // SelectedGroup.
                if ((_selectedGroup != null) && (_selectedGroup.OriginalNextSelectableGroup == value)
                    && (_selectedGroup.OriginalNextSelectableGroup != _selectedGroup.NextSelectableGroup))
                {
                    // special case: 
                    // while selecting RootNode group this group should direct go to the next selectable group. 
                    // Because of a bad access while changing from 1st to 2nd group, it was stopped by CanGoNext and on returning, the 2nd group was shown as InComplete
                    CallGoNextGroupAreaCommand(_selectedGroup);
                    return;
                }

                // Neighbours are recomputed on every selection because visibility and activity of
                // sibling groups can change between selections, so the back and next targets
                // cannot be cached.
                _selectedGroup = value;
                if (_selectedGroup != null)
                {
                    var nextSelectableGroup = GetNextSelectedableGroup(_selectedGroup);
                    var backSelectedAbleGroup = GetBackSelectedAbleGroup(_selectedGroup);
                    _selectedGroup.RefreshSelf(nextSelectableGroup, backSelectedAbleGroup);
                }

                RaisePropertyChanged(() => SelectedGroup);
                RefreshCommands();
            }
        }

        /// <summary>
        /// Executes the command to go next area of selected group.
        /// This is "inner something", it could be the group, it could be a subgroup, it could be an article.
        /// </summary>
        /// <param name="selectedGroup">The selected group to start with.</param>
        private void CallGoNextGroupAreaCommand(GroupViewModel selectedGroup)
        {
            // Blocks until the asynchronous command has finished, so the group is fully advanced
            // before the setter returns. Either a null group or a null command makes this a no-op.
            selectedGroup?.GoNextGroupAreaCommand?.Execute().Wait();
        }

        public bool ShowGoToOrderList
        {
            get
            {
                return _showGoToOrderList;
            }
            set
            {
                _showGoToOrderList = value;
                RaisePropertyChanged(() => ShowGoToOrderList);
            }
        }

        /// <summary> Gets or sets the translation manager. </summary>
        /// <value> Manager for translation. </value>
        public ITextAppComponent TranslationManager { get; set; }

        /// <summary>
        /// Reads Type from VariantID
        /// </summary>
        /// <returns></returns>
        public string WizzardType
        {
            get
            {
                IBusinessObject def = ProductDefinition;

                // the tag in the ProductDefinitionGraph channe in the correct prio string is used in an indirect way
                return def?.GetProperty("SelectionType")?.ToString();
            }
        }

        public event Action Canceled;

        public event Action Finshed;

        public event Action FamilyChanged;

        /// <summary> Configuration wizard module is used as an assistent. </summary>
        private void AppModuleAsAssistent()
        {
            // if we are here, this appmodule is running as an assistent to create a new IIdentifiable parameterized from this order list.
            // there could be no graph here...
            IsAssistent = true;

            // In assistent mode the graph is looked up by the selected business object in the
            // helper's shared mappings. When there is no mapping the current graph is kept, and
            // CheckData can then load one from the service.
            IXGraph newProductDefinitionGraph = Cyravex.Collections.Generic.DictionaryExtensions.GetKeyValue(
                ConfigurationWizardHelper.ProductDefinitionGraphMappings,
                _selectedBusinessObject);
            if (newProductDefinitionGraph != null)
            {
                _productDefinitionGraph = newProductDefinitionGraph;
            }

            // init commands cause they are not used later on.
            CreateCommands();
            // Reset removes this handler before Refresh can add it again, so repeated refreshes do
            // not pile up subscriptions on the static event.
            ConfigurationWizardHelper.OptionValueChanged += OnOptionValueInAssistentChanged;
        }

        /// <summary>
        /// Checks if we need to reload data
        /// </summary>
        /// <returns>True if we good</returns>
        private bool CheckData()
        {
            // NoData is set to true on entry and is not reset here on success; Init sets it back
            // to false afterwards.
            NoData = true;
            var restored = false;

            // Re-initialize businessobject and graph, if necessary.
            if (_selectedBusinessObject == null)
            {
                _selectedBusinessObject = _configurationWizardService.GetSelectedBusinessObject();
            }

            if (_productDefinitionGraph == null)
            {
                // The restored flag comes out of this call only when the graph has to be loaded.
                // If a graph was already present, for example from the assistent mapping, no
                // restore warning is shown.
                _productDefinitionGraph = _configurationWizardService.GetProductDefinitionGraph(_selectedBusinessObject, out restored);
            }

            // A graph with no nodes counts as no data, just like a missing graph.
            if (_productDefinitionGraph == null || !_productDefinitionGraph.Nodes.Any())
            {
                return false;
            }

            if (restored)
            {
                _dialogService.ShowLocalizedMessageBox(TranslationManager, RestorePreviousSelectionErrorText, RestorePreviousSelectionErrorTitle, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return true;
        }

        private bool CheckIsSoftwareDevice()
        {
            if (_selectedBusinessObject is IProduct product)
            {
                string projectType = product.ProductType;
                return _configurationWizardService.ShowKompaTool(projectType);
            }

            return false;
        }

        /// <summary>
        /// ClearDeviceFamilyInformations()
        /// </summary>
        public void ClearDeviceFamilyInformations()
        {
            // delete all mapped definitions (for GetGraph() in rule methods).
            ConfigurationWizardHelper.RemoveDeviceFamiliesProductDefinitionGraphs();
        }

        /// <summary>
        /// Creates the commands for the HeaderView
        /// </summary>
        private void CreateCommands()
        {
            CreateIdentifiableCommand = new DelegateCommand(OnCreateIdentifiableCommandExecute, OnCreateIdentifiableCommandCanExecute);
            CancelCommand = new DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
        }

        private void DefineGoToOrderList()
        {
            if (_configurationWizardService == null || IsPartOfDialog || IsAssistent)
            {
                ShowGoToOrderList = false;
                return;
            }

            // The order list link is offered only in the Normal application view state, and never
            // in dialog or assistent use.
            var applicationViewState = _configurationWizardService.GetApplicationViewState();
            if (ApplicationViewStates.Normal != applicationViewState && ApplicationViewStates.ModuleInProject != applicationViewState)
            {
                ShowGoToOrderList = false;
                return;
            }

            ShowGoToOrderList = true;
            // The command is created only on this path; every other caller has to allow for
            // GoToOrderListCommand being null.
            GoToOrderListCommand = new DelegateCommand(OnGoToOrderListCommandExecute, OnGoToOrderListCommandCanExecute);
        }

        /// <summary>
        /// Finds the step before the given group. The first visible, active sibling steps back to
        /// its parent; any later one steps back to the deepest last visible child of the sibling
        /// before it. Null means there is no parent, or the group is not among its visible
        /// siblings.
        /// </summary>
        private GroupViewModel GetBackSelectedAbleGroup(GroupViewModel groupViewModel)
        {
            if (groupViewModel == null || groupViewModel.ParentGroupViewModel == null)
            {
                return null;
            }

            // Unlike the next-group search, this one also requires a non-null Group.
            List<GroupViewModel> visibles = groupViewModel.ParentGroupViewModel.Groups.Where(item => { return item.Group != null && item.IsGroupVisible && item.IsGroupActiv; }).ToList();
            if (!visibles.Any())
            {
                return null;
            }

            int currentIndex = visibles.IndexOf(groupViewModel);
            if (0 > currentIndex)
            {
                return null;
            }

            if (currentIndex == 0)
            {
                return groupViewModel.ParentGroupViewModel;
            }

            GroupViewModel lastChild = visibles[currentIndex - 1];
            return lastChild == null ? null : GetLastChildGroup(lastChild);
        }

        /// <summary>
        /// Depth-first search that matches on Name only, so the first group in tree order with an
        /// equal name wins. Every group here must have a non-null Group, and oldSelectedGroup must
        /// not be null.
        /// </summary>
        private GroupViewModel GetGroupViewModel(IBusinessObject oldSelectedGroup, IEnumerable<GroupViewModel> groups)
        {
            foreach (GroupViewModel group in groups)
            {
                if (group.Group.Name == oldSelectedGroup.Name)
                {
                    return group;
                }

                GroupViewModel result = GetGroupViewModel(oldSelectedGroup, group.Groups);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the last visible, active child down the tree. A group with no children, or with
        /// none visible and active, is returned itself.
        /// </summary>
        private GroupViewModel GetLastChildGroup(GroupViewModel groupViewModel)
        {
            if (!groupViewModel.Groups.Any())
            {
                return groupViewModel;
            }

            GroupViewModel lastChild = groupViewModel.Groups.LastOrDefault(item => { return item.IsGroupVisible && item.IsGroupActiv; });
            if (lastChild != null)
            {
                return GetLastChildGroup(lastChild);
            }

            return groupViewModel;
        }

        /// <summary>
        /// Gets the Kompa tool link id in current language.
        /// </summary>
        /// <returns></returns>
        private List<Tuple<string, string>> GetLocalizedKompaToolLink()
        {
            if (_localeAppComponent == null)
            {
                return null;
            }

            // Example: a culture whose two-letter name is "de" produces BasisKompaToolUrl followed
            // by "de".
            string kompaToolUrl = BasisKompaToolUrl + _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName;
            string kompaToolText = TextProvider.GetText(KompaToolTextId);

            return new List<Tuple<string, string>>
                   {
                       new Tuple<string, string>(kompaToolText, kompaToolUrl)
                   };
        }

        /// <summary>
        /// Forward step in wizard order. On the first level, the first visible, active child comes
        /// first. After that, the next visible, active sibling is taken, and otherwise the search
        /// climbs to the parent with firstLevel false, so the parent's own children are not visited
        /// again. Null means the end of the tree.
        /// </summary>
        private GroupViewModel GetNextSelectedableGroup(GroupViewModel groupViewModel, bool firstLevel = true)
        {
            if (firstLevel)
            {
                GroupViewModel item = groupViewModel.Groups.FirstOrDefault(group => { return group.IsGroupVisible && group.IsGroupActiv; });
                if (item != null)
                {
                    return item;
                }
            }

            if (groupViewModel.ParentGroupViewModel == null)
            {
                return null;
            }

            int myIndex = groupViewModel.ParentGroupViewModel.Groups.IndexOf(groupViewModel);

            // if the index is not the last one
            if (myIndex != groupViewModel.ParentGroupViewModel.Groups.Count - 1)
            {
                // search the next visible
                for (int i = myIndex + 1; i < groupViewModel.ParentGroupViewModel.Groups.Count; i++)
                {
                    if (groupViewModel.ParentGroupViewModel.Groups[i].IsGroupVisible && groupViewModel.ParentGroupViewModel.Groups[i].IsGroupActiv)
                    {
                        return groupViewModel.ParentGroupViewModel.Groups[i];
                    }
                }
            }

            return GetNextSelectedableGroup(groupViewModel.ParentGroupViewModel, false);
        }

        /// <summary>
        /// Find selectable group or found last rootgroup (not visible)
        /// </summary>
        /// <param name="viewModel">
        /// Start group to find altertive ( group -> subgroup )
        /// </param>
        /// <returns></returns>
        private GroupViewModel GetVisibleAndActivGroupViewModel(GroupViewModel viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            return viewModel.IsGroupActiv && viewModel.IsGroupVisible
                       ? viewModel
                       : GetVisibleAndActivGroupViewModel(viewModel.ParentGroupViewModel);
        }

        /// <summary>
        /// Does all the init stuff
        /// </summary>
        private void Init()
        {
            NoData = false;
            // Reading ProductDefinition asks the service on every access. Init needs a graph
            // loaded by CheckData beforehand.
            if (ProductDefinition == null)
            {
                return;
            }

            RaisePropertyChanged(() => WizzardType);
            IBusinessObject startGroup = _configurationWizardService.GetStartGroup(_productDefinitionGraph, _selectedBusinessObject);
            if (startGroup == null)
            {
                return;
            }

            // The model takes the WizzardType read here. A later change to SelectionType does not
            // reach this model until the next Refresh.
            _configurationWizardModel = new ConfigurationWizardModel(
                _configurationWizardService,
                _productDefinitionGraph,
                _selectedBusinessObject,
                WizzardType,
                IsAssistent);
            RootGroups.Add(new GroupViewModel(_configurationWizardModel, startGroup, null));
        }

        private void InitSelectedGroup(IBusinessObject oldSelectedGroup)
        {
            GroupViewModel newSelectedGroup = oldSelectedGroup == null ? null : GetGroupViewModel(oldSelectedGroup, RootGroups);
            newSelectedGroup = GetVisibleAndActivGroupViewModel(newSelectedGroup);
            // The earlier selection is restored by group name when it can be found. Otherwise the
            // nearest visible, active ancestor is used, and failing that the first root group.
            SelectedGroup = newSelectedGroup ?? RootGroups.FirstOrDefault();
            if (SelectedGroup != null)
            {
                SelectedGroup.IsSelected = true;
            }
        }

        /// <summary>
        /// Keeps only notifications whose first element is an article, a Connection, or the
        /// currently selected business object. Each notification must have at least one element.
        /// One that matches more than one test is added more than once. Null means nothing
        /// relevant, including when there is no match at all.
        /// </summary>
        public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            if (subject is IEnumerable<IEnumerable<object>> notifications)
            {
                var allowedNotifications = new List<IEnumerable<object>>();
                foreach (var notification in notifications)
                {
                    var notificationList = notification.ToList();
                    if (notificationList[0] is IArticle)
                    {
                        allowedNotifications.Add(notificationList);
                    }

                    if (notificationList[0] is Business.SelectionTool.Model.Connection)
                    {
                        allowedNotifications.Add(notificationList);
                    }

                    if (notificationList[0] == _selectedBusinessObject)
                    {
                        allowedNotifications.Add(notificationList);
                    }
                }

                if (0 < allowedNotifications.Count)
                {
                    return new List<IEnumerable<object>>(allowedNotifications);
                }
            }

            return null;
        }

        private static bool OnCancelCommandCanExecute()
        {
            return true;
        }

        private void OnCancelCommandExecute()
        {
            if (Canceled != null)
            {
                Canceled();
            }
        }

        /// <summary> Executes on close additional information event. </summary>
        /// <exception cref="ConfigurationWizardException"> Thrown when a Configuration Wizard error
        ///                                                 condition occurs. </exception>
        /// <param name="infoType">    Type of the information. </param>
        /// <param name="information"> Additional information. </param>
        private void OnCloseAdditionalInfo(ConfigurationWizardConstants.AdditionalInfoTypes infoType, object information)
        {
            switch (infoType)
            {
                case ConfigurationWizardConstants.AdditionalInfoTypes.OptionDescription:
                    break;
                case ConfigurationWizardConstants.AdditionalInfoTypes.TechnicalCompare:
                    if (information is ArticleValueViewModel)
                    {
                        (information as ArticleValueViewModel).IsSelected = true;
                    }

                    break;
                default:
                    throw new ConfigurationWizardException("unknown additional info type");
            }

            // This assumes an area is open, since Dispose is called with no null check.
            AdditionalInformationArea.Dispose();
            AdditionalInformationArea = null;
        }

        private bool OnCreateIdentifiableCommandCanExecute()
        {
            if (SelectedGroup == null || SelectedGroup.Group == null)
            {
                return false;
            }

            foreach (GroupViewModel group in RootGroups)
            {
                // A single incomplete root group disables product type creation.
                if (@group.GetState() == "incomplete")
                {
                    return false;
                }
            }

            return ConfigurationWizardHelper.PropertyBoolValue(SelectedGroup.Group, "ProductType")
                       ? true
                       : SelectedGroup.IsParentAssistentGroup;
        }

        private void OnCreateIdentifiableCommandExecute()
        {
            // Tracking is unregistered first, and _refreshFromOuter stays false during creation,
            // so changes made by the service do not trigger Refresh or
            // RefreshByChangedTrackingManager while the graph is being used.
            UnregistChangedTrackingService();
            IEnumerable<IArticle> articles = _configurationWizardService.GetArticles(_productDefinitionGraph);

            _refreshFromOuter = false;
            _configurationWizardService.CreateProductTypeWithArticles(_productDefinitionGraph, _selectedGroup.Group, articles, _selectedBusinessObject);
            _refreshFromOuter = true;

            // The mapped graphs are cleared before the ProductTypeChanged message goes out.
            ConfigurationWizardHelper.ProductDefinitionGraphMappings.Clear();
            _configurationWizardService.SendMessage(MessageTypes.ProductTypeChanged, this, null);
            WizardAsAssistentIsFinshed();
        }

        private static bool OnGoToOrderListCommandCanExecute()
        {
            return true;
        }

        private void OnGoToOrderListCommandExecute()
        {
            if (_configurationWizardService == null)
            {
                return;
            }

            _configurationWizardService.SendMessage(MessageTypes.ActivateOrderListView, this, null);
        }

        /// <summary> Executes on open additional information event. </summary>
        /// <exception cref="ConfigurationWizardException"> Thrown when a Configuration Wizard error
        ///                                                 condition occurs. </exception>
        /// <param name="infoType">    Type of the information. </param>
        /// <param name="information"> Additional information. </param>
        private void OnOpenAdditionalInfo(ConfigurationWizardConstants.AdditionalInfoTypes infoType, object information)
        {
            if (information == null)
            {
                throw new ConfigurationWizardException("No information available to display.");
            }

            switch (infoType)
            {
                case ConfigurationWizardConstants.AdditionalInfoTypes.OptionDescription:
                    AdditionalInformationArea = new AdditionalInformations.DescriptionViewModel(information);
                    break;
                case ConfigurationWizardConstants.AdditionalInfoTypes.TechnicalCompare:
                    AdditionalInformationArea = new AdditionalInformations.TechnicalCompareWrapperViewModel(_configurationWizardModel, information);
                    break;
                default:
                    throw new ConfigurationWizardException("unknown additional info type");
            }
        }

        private void OnOptionValueInAssistentChanged(IBusinessObject businessObject)
        {
            RefreshByChangedTrackingManager();
        }

        /// <summary>
        /// Refreshes the COntent
        /// </summary>
        public override void Refresh()
        {
            Refresh(null);
        }

        /// <summary>
        /// Refreshes the coontent with an up passed businessObject. If the businessObject is null, the First businessObject will be selected.
        /// </summary>
        /// <param name="selectedBusinessObject"></param>
        public void Refresh(IBusinessObject selectedBusinessObject)
        {
            // Stops Refresh while OnCreateIdentifiableCommandExecute is building the product type.
            if (!_refreshFromOuter)
            {
                return;
            }

            // Taken before Reset, because Reset clears _selectedGroup; the group is found again by
            // name afterwards.
            IBusinessObject oldSelectedGroup = SelectedGroup != null ? SelectedGroup.Group : null;

            // Reset also unregisters tracking and all helper events, so the registrations below
            // are made exactly once per Refresh.
            Reset();

            // need to reinit businessObject cause it could be changed..
            _selectedBusinessObject = selectedBusinessObject;
            RegistChangedTrackingService();

            // dialog order list assistent
            if (_selectedBusinessObject is IProductFamily || _selectedBusinessObject is IProductType)
            {
                AppModuleAsAssistent();
            }
            else
            {
                IsAssistent = false;
                DefineGoToOrderList();
            }

            if (CheckData())
            {
                Init();
                InitSelectedGroup(oldSelectedGroup);

                ConfigurationWizardHelper.OpenAdditionalInfo += OnOpenAdditionalInfo;
                ConfigurationWizardHelper.CloseAdditionalInfo += OnCloseAdditionalInfo;
                ConfigurationWizardHelper.DeviceFamilyChanged += OnDeviceFamilyChanged;

                RaisePropertyChanged(() => Articles);
            }
            else
            {
                // let it be known to the view that there is no data
                SelectedGroup = null;
            }
        }

        /// <summary>
        /// Rebuilds the group tree in place without a full Reset, then selects again by name, so
        /// the current step survives option changes.
        /// </summary>
        private void RefreshByChangedTrackingManager()
        {
            GroupViewModel rootGroup = RootGroups.FirstOrDefault();
            if (rootGroup == null)
            {
                return;
            }

            IBusinessObject oldSelectedBusinessObject = SelectedGroup != null ? SelectedGroup.Group : rootGroup.Group;
            rootGroup.FindChildren();

            // the groups may change
            rootGroup.RefreshOnlyGroup();

            // only for assistent groups,
            // because the image could change (incomplete, warning, complete)
            if (IsAssistent)
            {
                RefreshCommands();
            }

            // on solving a dependency, refresh the articles
            InitSelectedGroup(oldSelectedBusinessObject);

            RaisePropertyChanged(() => Articles);
            if (GoToOrderListCommand != null)
            {
                GoToOrderListCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Refresh the Commands
        /// </summary>
        private void RefreshCommands()
        {
            if (CreateIdentifiableCommand != null)
            {
                CreateIdentifiableCommand.RaiseCanExecuteChanged();
            }

            if (CancelCommand != null)
            {
                CancelCommand.RaiseCanExecuteChanged();
            }
        }

        private void RegistChangedTrackingService()
        {
            _configurationWizardService.RegistOnChangedTrackingService(this, NotificationFilter);
        }

        /// <summary>
        /// reset this app module
        /// </summary>
        public override void Reset()
        {
            // Helper state is cleaned before the handlers are removed.
            ConfigurationWizardHelper.CleanHelper();

            ConfigurationWizardHelper.OptionValueChanged -= OnOptionValueInAssistentChanged;
            ConfigurationWizardHelper.OpenAdditionalInfo -= OnOpenAdditionalInfo;
            ConfigurationWizardHelper.CloseAdditionalInfo -= OnCloseAdditionalInfo;
            ConfigurationWizardHelper.DeviceFamilyChanged -= OnDeviceFamilyChanged;

            UnregistChangedTrackingService();

            foreach (GroupViewModel groupViewModel in RootGroups)
            {
                groupViewModel.Dispose();
            }

            RootGroups.Clear();
            _selectedGroup = null;
            _productDefinitionGraph = null;
            _selectedBusinessObject = null;
            _configurationWizardModel = null;
            // The backing fields are written directly, so no change notification is raised for
            // IsPartOfDialog or ShowGoToOrderList.
            _isPartOfDialog = false;

            if (AdditionalInformationArea != null)
            {
                AdditionalInformationArea.Dispose();
            }

            AdditionalInformationArea = null;
            CreateIdentifiableCommand = null;
            CancelCommand = null;
            GoToOrderListCommand = null;
            _showGoToOrderList = false;
        }

        /// <summary>
        /// Unregister, not active anymore
        /// </summary>
        private void UnregistChangedTrackingService()
        {
            _configurationWizardService.UnregistOnChangedTrackingService(this);
        }

        /// <summary> Wizard as assistent is finshed. </summary>
        private void WizardAsAssistentIsFinshed()
        {
            // only relevant for ProductFamily/ProdType dialog
            if (Finshed != null && IsAssistent)
            {
                Finshed();
            }
        }

        /// <summary> Observer subject updated. </summary>
        /// <param name="sender"> Source of the event. </param>
        /// <param name="arg">    The argument. </param>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Updates are ignored while the module runs as an assistent inside a dialog.
            if (IsAssistent && IsPartOfDialog)
            {
                return;
            }

            if (sender == null)
            {
                return;
            }

            if (_configurationWizardModel == null)
            {
                return;
            }

            // When the graph was changed by an option in the wizard, the selected options are not
            // copied from the business object again, so a fresh choice is not overwritten. The
            // flag is cleared only after the refresh.
            if (!_configurationWizardModel.GraphChangedByOption)
            {
                _configurationWizardService.UpdateSelectedOptions(_configurationWizardModel.ProductDefinitionGraph, _selectedBusinessObject);
            }

            // grundsätzlich wird bei jedem Change des TrackingManagers (BusinessObjektes) der Wizard aktualisiert.
            RefreshByChangedTrackingManager();
            _configurationWizardModel.GraphChangedByOption = false;
        }
    }
}
