/*
 * Presents a product-definition wizard as a catalog filter. Its options are flattened into
 * FilterOptions: first the start group's own options, then those of every visible nested group.
 * InitFilter gets the product definition graph for the catalog item and creates a
 * ConfigurationWizardCore. Each OptionChanged event from that core triggers a full rebuild:
 * options are disposed and cleared, the structure is reloaded, commands are re-evaluated and the
 * article counter is refreshed. ShowResults opens a modal list of the graph's articles.
 * CreateIdentifiables asks the core to create identifiables from the product-type group, or from a
 * group named SiplusRic when there is none, in the selected project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    /// <summary>
    ///     Presenter class for the configuration wizard.
    /// </summary>
    /// <seealso cref="FilterPresenterViewModel" />
    internal class ConfigurationWizardAssistantViewModel : FilterPresenterViewModel
    {
        /// <summary>
        /// Text id of the label shown after the article count.
        /// </summary>
        private const string ArticleTextId = "CA.AL.Article";
        private IStateMachineClientBusiness _businessStateClient;
        private IConfigurationWizardService _configurationWizardService;
        private ConfigurationWizardCore _core;
        /// <summary>
        /// Created on first access through FilterOptions; filled by LoadAssitantStructure and
        /// emptied on every option change and reset.
        /// </summary>
        private ObservableCollection<WizardOptionViewModel> _filterOptions;
        private IProductDefinitionGraph _productDefinitionGraph;
        /// <summary>
        /// Root of the wizard group tree; the group searches and the option list all start from it.
        /// </summary>
        private WizardGroupViewModel _startWizardGroup;
        private IPopupService _popupService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConfigurationWizardAssistantViewModel" /> class.
        /// </summary>
        /// <param name="catalogItem">The catalog item.</param>
        public ConfigurationWizardAssistantViewModel(CatalogItem catalogItem) : base(catalogItem)
        {
            // LoadAssitantStructure reads _configurationWizardService, _productDefinitionGraph and
            // _core, which DefineServices and InitFilter set.
            this.LoadAssitantStructure();
        }

        /// <summary>
        ///     Gets the article counter text.
        /// </summary>
        public string ArticleCounterText
        {
            get
            {
                // The service is queried on every read, so the value is current whenever
                // PropertyChanged is raised for this property.
                int articleCount = _configurationWizardService.GetArticles(_productDefinitionGraph).Count();
                string articleLabelText = TextProvider.GetText(ArticleTextId);

                // With 3 articles the result is "3 " followed by the label; with 0 articles only
                // the label is returned.
                if (articleCount >= 1)
                {
                    return $"{articleCount} {articleLabelText}";
                }

                return articleLabelText;
            }
        }

        /// <summary>
        ///     Gets or sets the final back group.
        /// </summary>
        public WizardGroupViewModel BackGroup { get; set; }


        /// <summary>
        ///     Gets the create identifiables command.
        /// </summary>
        public DelegateCommand CreateIdentifiablesCommand { get; private set; }

        /// <summary>
        ///     Gets the filter options.
        /// </summary>
        public ObservableCollection<WizardOptionViewModel> FilterOptions
            => _filterOptions ?? (_filterOptions = new ObservableCollection<WizardOptionViewModel>());


        /// <summary>
        ///     Gets the go back command.
        /// </summary>
        public DelegateCommand GoBackCommand { get; private set; }

        /// <summary>
        ///     Gets the go next command.
        /// </summary>
        public DelegateCommand GoNextCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the final next group.
        /// </summary>
        public WizardGroupViewModel NextGroup { get; set; }

        /// <summary>
        ///     Gets the show results command.
        /// </summary>
        public DelegateCommand ShowResultsCommand { get; private set; }


        /// <summary>
        ///     Defines the services.
        /// </summary>
        internal override void DefineServices()
        {
            base.DefineServices();

            IServiceLocator serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null)
            {
                return;
            }

            this._configurationWizardService = serviceLocator.GetInstance<IConfigurationWizardService>();
            this._popupService = serviceLocator.GetInstance<IPopupService>();
            this._businessStateClient = serviceLocator.GetInstance<IStateMachineClientBusiness>();
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ResetFilter();

            this._startWizardGroup?.Dispose();
            this._startWizardGroup = null;
        }

        /// <summary>
        /// Flattens the group tree recursively, starting from the children of the given group, and
        /// keeps only visible groups. The visibility filter runs after flattening, so a visible
        /// group under a hidden parent is still returned. A null group throws
        /// ArgumentNullException.
        /// </summary>
        private IEnumerable<WizardGroupViewModel> GetVisibleGroups(WizardGroupViewModel wizardGroup)
        {
            if (wizardGroup == null)
            {
                throw new ArgumentNullException(nameof(wizardGroup));
            }

            return wizardGroup.Groups.DepthFlatten(item => item.Groups).Where(group => group.IsVisible);
        }


        /// <summary>
        ///     Inits the filter.
        /// </summary>
        /// <exception cref="CatalogPresenterException"></exception>
        protected override void InitFilter()
        {
            bool ignored;
            // The out flag is discarded. A null result, or one that is not an
            // IProductDefinitionGraph, ends in CatalogPresenterException.
            IProductDefinitionGraph productDefinitionGraph = _configurationWizardService.GetProductDefinitionGraph(CatalogItem, out ignored) as IProductDefinitionGraph;

            if (productDefinitionGraph == null)
            {
                throw new CatalogPresenterException($"Can not create product definition graph for {CatalogItem.Id}.");
            }

            this._productDefinitionGraph = productDefinitionGraph;

            this._core = new ConfigurationWizardCore(this._productDefinitionGraph, this._configurationWizardService);
            // Every option change fires OnOptionChanged, which rebuilds the whole option list.
            this._core.OptionChanged += this.OnOptionChanged;
        }

        /// <summary>
        ///     Loads the assitant structure.
        /// </summary>
        private void LoadAssitantStructure()
        {
            // If the service returns no start group, nothing is added. FilterOptions then stays as
            // it was, which is empty after a rebuild, and _startWizardGroup keeps its previous
            // value.
            IBusinessObject wizardStartGroup = _configurationWizardService.GetStartGroup(_productDefinitionGraph, new DeviceFamily(null));

            if (wizardStartGroup == null)
            {
                return;
            }

            var wizardOptions = new List<WizardOptionViewModel>();

            // The root group is created with a null parent.
            _startWizardGroup = new WizardGroupViewModel(wizardStartGroup, this._core, null);

            // The root's own options come first, then the options of the visible descendant groups
            // in flattening order.
            wizardOptions.AddRange(_startWizardGroup.Options);
            wizardOptions.AddRange(GetVisibleGroups(this._startWizardGroup).SelectMany(group => group.Options));

            FilterOptions.AddRange(wizardOptions);
        }

        /// <summary>
        /// Enabled when a visible product-type group exists. Otherwise a visible group named
        /// SiplusRic must exist, and its State must not be "incomplete". GetVisibleGroups throws
        /// when no start group has been loaded.
        /// </summary>
        private bool OnCreateIdentifiablesCommandCanExecute()
        {
            List<WizardGroupViewModel> groups = GetVisibleGroups(_startWizardGroup).ToList();
            WizardGroupViewModel productTypeGroup = groups.FirstOrDefault(wizardGroup => wizardGroup.IsProductType);

            if (productTypeGroup == null)
            {
                WizardGroupViewModel ricGroup = groups.FirstOrDefault(group => group.Group.Name == "SiplusRic");

                if (ricGroup == null)
                {
                    return false;
                }

                return ricGroup.State != "incomplete";
            }

            return true;
        }

        private void OnCreateIdentifiablesCommandExecute()
        {
            // The selected project is passed to the core unchanged, even when it is null.
            Project targetProject = _businessStateClient.GetSelectedProject();
            List<WizardGroupViewModel> groups = GetVisibleGroups(this._startWizardGroup).ToList();
            // Picks the same group as the can-execute check but does not test State again; if
            // neither group exists, nothing happens.
            WizardGroupViewModel productTypeGroup = groups.FirstOrDefault(wizardGroup => wizardGroup.IsProductType);

            if (productTypeGroup == null)
            {
                WizardGroupViewModel ricGroup = groups.FirstOrDefault(group => group.Group.Name == "SiplusRic");

                if (ricGroup == null)
                {
                    return;
                }

                productTypeGroup = ricGroup;
            }

            // Creation is deferred to the base class through RaiseFilterSuccess; productTypeGroup
            // and targetProject are captured here.
            RaiseFilterSuccess(
                () =>
                {
                    this._core.CreateCreateIdentifiables(productTypeGroup.Group, targetProject);
                });
        }

        /// <summary>
        /// The back and next commands are never enabled; executing either only refreshes command
        /// states.
        /// </summary>
        private bool OnGoBackCommandCanExecute()
        {
            return false;
        }

        private void OnGoBackCommandExecute()
        {
            RefreshCommands();
        }

        private bool OnGoNextCommandCanExecute()
        {
            return false;
        }

        private void OnGoNextCommandExecute()
        {
            RefreshCommands();
        }

        private void OnOptionChanged(object sender)
        {
            // Any sender that is not a WizardOptionViewModel throws ArgumentNullException, even
            // when it is non-null.
            var wizardOptionViewModel = sender as WizardOptionViewModel;
            if (wizardOptionViewModel == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            // Every old option view model is disposed before the list is rebuilt with new ones.
            this.FilterOptions.ForEach(option =>
                                       {
                                           option.Dispose();
                                       });

            // Reads the field directly; it is non-null because FilterOptions was just accessed.
            this._filterOptions.Clear();
            this.LoadAssitantStructure();

            RefreshCommands();

            // The article count can change with the selected options, so the counter is re-read.
            RaisePropertyChanged(() => ArticleCounterText);
        }

        /// <summary>
        /// Should be used to reset a single filter category besides clearing the full filter state. Currently,
        /// delivered as an empty call.
        /// </summary>
        /// <param name="category">The category.</param>
        protected override void OnResetCategoryCommandExecute(SelectionCategory category)
        {
        }

        private bool OnShowResultsCommandCanExecute()
        {
            // Enabled only while the graph yields at least one article.
            return _configurationWizardService.GetArticles(_productDefinitionGraph).Any();
        }

        private void OnShowResultsCommandExecute()
        {
            // The popup receives the articles as the service returns them at the moment of the
            // click.
            var viewModel = new AssistantArticlesPopupViewModel(_configurationWizardService.GetArticles(_productDefinitionGraph));
            _popupService.ShowModal<AssistantArticlesPopupView>(viewModel);
        }

        /// <summary>
        ///     Refreshes the commands.
        /// </summary>
        internal override void RefreshCommands()
        {
            base.RefreshCommands();

            ShowResultsCommand?.RaiseCanExecuteChanged();
            CreateIdentifiablesCommand?.RaiseCanExecuteChanged();
            GoNextCommand?.RaiseCanExecuteChanged();
            GoBackCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Registers the commands.
        /// </summary>
        internal override void RegistCommands()
        {
            base.RegistCommands();

            ShowResultsCommand = new DelegateCommand(OnShowResultsCommandExecute, OnShowResultsCommandCanExecute);
            CreateIdentifiablesCommand = new DelegateCommand(OnCreateIdentifiablesCommandExecute, OnCreateIdentifiablesCommandCanExecute);
            GoNextCommand = new DelegateCommand(OnGoNextCommandExecute, OnGoNextCommandCanExecute);
            GoBackCommand = new DelegateCommand(OnGoBackCommandExecute, OnGoBackCommandCanExecute);
        }

        /// <summary>
        /// Disposes and removes every option but keeps _startWizardGroup; Dispose calls this and
        /// then disposes the start group.
        /// </summary>
        public override void ResetFilter()
        {
            this.FilterOptions.ForEach(option =>
            {
                option.Dispose();
            });

            this._filterOptions.Clear();
        }

        /// <summary>
        ///     Releases the commands.
        /// </summary>
        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            // Nulling the commands makes the null-conditional calls in RefreshCommands skip them.
            ShowResultsCommand = null;
            CreateIdentifiablesCommand = null;
            GoNextCommand = null;
            GoBackCommand = null;
        }
    }
}
