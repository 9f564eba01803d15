/*
 * Builds the configuration-wizard filter bar for one catalog item. The base constructor first
 * resolves services through DefineServices and loads the product definition graph in InitFilter,
 * and then this constructor turns the graph's assistant groups into FilterOptionViewModels. Every
 * option change flows into OnOptionChanged, which collects the options holding a value and, when
 * the graph has performance options, derives an IPC performance requirement. It then rebuilds
 * FilterItems with one CatalogFilterItem per matching device type and refreshes every option in
 * parallel. The graph, the services and the option list are state shared by all these methods, so
 * the graph must be loaded before any of them runs, and Dispose clears it.
 */
using Cyravex.Base.Locale;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    /// <summary>
    /// Represents the filter bar view model for configuration wizard.
    /// </summary>
    internal class ConfigurationWizardBarViewModel : FilterPresenterViewModel
    {
        #region Fields

        /// <summary>
        /// Services resolved in DefineServices, which the base constructor calls before InitFilter
        /// and before this constructor's body runs; they stay unset when no service locator is
        /// current.
        /// </summary>
        private IConfigurationWizardAssistantFilter _configurationWizardAssistantFilter;
        private IConfigurationWizardService _configurationWizardService;
        private ObservableCollection<FilterOptionViewModel> _filterOptions;
        /// <summary>
        /// Tri-state cache for HasPerformanceInformations, where null means not yet computed; it is
        /// never cleared, so ResetFilter keeps the first answer.
        /// </summary>
        private bool? _hasPerformanceInformations;
        private IIpcService _ipcService;
        /// <summary>
        /// Set by InitFilter during base construction and cleared by Dispose; every query against
        /// the wizard service and the assistant filter reads it.
        /// </summary>
        private IProductDefinitionGraph _productDefinitionGraph;

        #endregion

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="catalogItem">
        /// The catalog item to which the filter belongs.
        /// </param>
        public ConfigurationWizardBarViewModel(CatalogItem catalogItem)
            : base(catalogItem)
        {
            // Runs after the base constructor has resolved the services and set the graph, so both
            // are in place for the group lookups.
            LoadFilterStructure();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of active filter options.
        /// </summary>
        /// <value>
        /// The number of active filter options.
        /// </value>
        public override int ActiveFilterCount
        {
            // An option counts as active when its Value is not null; OnOptionChanged and
            // GetPreviewResultCount use the same test to choose which options reach the assistant
            // filter.
            get { return FilterOptions.Count(option => null != option.Value); }
        }

        /// <summary>
        /// Gets the available filter options.
        /// </summary>
        /// <value>
        /// A list with all available filter options as <see cref="FilterOptionViewModel" />.
        /// </value>
        public ObservableCollection<FilterOptionViewModel> FilterOptions
        {
            // Created on first access, so ResetFilterOptions and Dispose can run before any option
            // was added.
            get { return _filterOptions ?? (_filterOptions = new ObservableCollection<FilterOptionViewModel>()); }
        }

        /// <summary>
        /// Gets a value indicating whether the performance informations are available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the performance informations are available; otherwise, <c>false</c>.
        /// </value>
        public bool HasPerformanceInformations
        {
            get
            {
                // The scan over the graph runs only on the first read; later reads return the
                // cached result.
                if (_hasPerformanceInformations.HasValue)
                {
                    return _hasPerformanceInformations.Value;
                }

                // An option counts as performance-related when its PerformanceAssistantOption
                // property is a non-empty string; a missing or non-string property becomes null
                // through the as cast and does not count.
                var performanceOptions =
                    _configurationWizardService.GetOptions(_productDefinitionGraph,
                        option =>
                            !string.IsNullOrEmpty(option.GetProperty("PerformanceAssistantOption") as string));
                _hasPerformanceInformations = performanceOptions.Any();

                return _hasPerformanceInformations.Value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps the active options to the device types the assistant filter allows and wraps each
        /// type as a CatalogFilterItem built from the device name and the string DeviceType; with
        /// no matching type the result is an empty list, the same as the loop would give.
        /// </summary>
        private IEnumerable<CatalogFilterItem> CalculateFilterItems(
            IEnumerable<SelectionOption> options, double? performanceRequirement)
        {
            var deviceTypes =
                _configurationWizardAssistantFilter.GetDeviceTypesByFilterItems(_productDefinitionGraph, options)
                    .ToList();
            if (!deviceTypes.Any())
            {
                return new List<CatalogFilterItem>();
            }

            var catalogFilterItems = new List<CatalogFilterItem>();

            foreach (var device in deviceTypes)
            {
                var filterItem =
                    new CatalogFilterItem(new CatalogItem(device.Name, null, null, "DeviceType", null));

                // Performance data is attached only when OnOptionChanged computed a requirement,
                // which happens only when the graph has performance options.
                if (performanceRequirement.HasValue)
                {
                    // Yields one PerformanceItem per CPU-configuration article of the device,
                    // pairing the shared requirement with that article's pass-mark rating; the
                    // Select itself is lazy, so the rating lookups run when the resulting sequence
                    // is enumerated.
                    filterItem.PerformanceInformations =
                        ConfigurationWizardHelper.GetArticlesForCpuConfigurations(_ipcService, device.Name)
                            .Select(
                                article =>
                                {
                                    var passMarkRating =
                                        IpcAssistentPerformanceCalculationHelper.PassMarkRatingForMlfb(_ipcService,
                                            device.Name, article.Mlfb);

                                    return new PerformanceItem(article, performanceRequirement.Value,
                                        passMarkRating);
                                });
                }

                catalogFilterItems.Add(filterItem);
            }

            return catalogFilterItems;
        }

        /// <summary>
        /// Narrows a business object to a SelectionOption, choosing the cast by its Type string.
        /// Because each case uses as, an object whose Type names a class it is not an instance of
        /// comes back null rather than throwing, and any other Type value falls back to a plain
        /// SelectionOption cast.
        /// </summary>
        private SelectionOption ConvertTo(IBusinessObject option)
        {
            if (null == option)
            {
                throw new ArgumentNullException(nameof(option));
            }

            switch (option.Type)
            {
                case "BooleanOption":
                    return option as BooleanOption;

                case "SpinnerOption":
                    return option as SpinnerOption;

                case "ListOption":
                    return option as ListOption;
            }

            return option as SelectionOption;
        }

        /// <summary>
        /// Defines the application services for the filter logic usage.
        /// </summary>
        internal override void DefineServices()
        {
            base.DefineServices();

            var serviceLocator = ServiceLocation.ServiceLocator.Current;
            if (null == serviceLocator)
            {
                return;
            }

            _configurationWizardService = serviceLocator.GetInstance<IConfigurationWizardService>();
            _configurationWizardAssistantFilter = serviceLocator.GetInstance<IConfigurationWizardAssistantFilter>();
            _ipcService = serviceLocator.GetInstance<IIpcService>();
        }

        public override void Dispose()
        {
            base.Dispose();

            _productDefinitionGraph = null;

            ResetFilterOptions();
        }

        /// <summary>
        /// Builds one FilterOptionViewModel per option/value pair of the given group. The Select is
        /// lazy, so the view models are created and subscribed to OnOptionChanged only when the
        /// caller enumerates the result, and again on each further enumeration.
        /// </summary>
        private IEnumerable<FilterOptionViewModel> GetOptimizedFilterOption(
            KeyValuePair<IBusinessObject, SelectionCategory> filterCategory)
        {
            var optionInfos =
                _configurationWizardService.GetSelectionOptionFromAssistantGroup(_productDefinitionGraph,
                    filterCategory.Key);

            return optionInfos.Select(optionInfo =>
            {
                var filterOption = optionInfo.Item1 as Option;
                var filterOptionValue = ConvertTo(optionInfo.Item2);
                if (null == filterOption)
                {
                    // Only the option half of the pair is checked here; the value half comes from
                    // ConvertTo and can be null.
                    throw new CatalogPresenterException("filter has invalid option informations.");
                }

                // FilterOption from list can only boolean type. Read the SelectionMode property of the list to know it is single selection,
                // or multiple selection.
                if (filterOption is OptionList && filterOptionValue is BooleanOption)
                {
                    // This writes to the SelectionCategory shared by every option of the group, so
                    // the last boolean list option of the group decides its selection type.
                    filterCategory.Value.SelectionCategoryType =
                        ((OptionList) filterOption).SelectionMode.ToString();
                }

                var result =
                    new FilterOptionViewModel(filterOptionValue, filterCategory.Value,
                        !IpcAssistantPropertiesHelper.IsPerformanceOption(filterOption) ? GetPreviewResultCount : (Func<SelectionOption, int>)null,
                        "ConfigurationWizard.Ipc.");
                // Unsubscribed again in ResetFilterOptions before the view model is disposed.
                result.OptionChanged += OnOptionChanged;

                return result;
            });
        }

        /// <summary>
        /// Returns how many device types would match if the given option were applied on top of the
        /// active ones. For example, with two active options the filter is asked with three, and an
        /// option that is already active is added a second time.
        /// </summary>
        private int GetPreviewResultCount(SelectionOption previewChangedFilterOption)
        {
            var previewSettings =
                FilterOptions.Where(option => null != option.Value).Select(option => option.Option).ToList();
            previewSettings.Add(previewChangedFilterOption);

            return
                _configurationWizardAssistantFilter.GetDeviceTypesByFilterItems(_productDefinitionGraph,
                    previewSettings).Count();
        }

        /// <summary>
        /// Represents the defined logic for initializing the filter.
        /// </summary>
        protected override void InitFilter()
        {
            // Needed only to satisfy the out parameter; it is not read afterwards.
            bool additionalResult;
            var filterGraph = _configurationWizardService.GetProductDefinitionGraph(CatalogItem,
                out additionalResult) as IProductDefinitionGraph;
            // The service result is cast with as, so a result that is not a graph is treated like
            // a missing one and stops construction with an exception.
            if (null == filterGraph)
            {
                throw new CatalogPresenterException(string.Format("Can not create product definition graph for {0}.",
                    CatalogItem.Id));
            }

            _productDefinitionGraph = filterGraph;
        }

        /// <summary>
        /// Rebuilds the option list from scratch. Old options are unsubscribed and disposed, each
        /// group reachable from an assistant group becomes a SelectionCategory carrying its id, and
        /// one pass of OnOptionChanged then computes the initial filter items.
        /// </summary>
        private void LoadFilterStructure()
        {   
            ResetFilterOptions();

            // ToDictionary keys by the group object, so a group returned under two assistant
            // groups makes it throw an ArgumentException.
            var assistantFilters =
                _configurationWizardService.GetAssistantGroups(_productDefinitionGraph)
                    .SelectMany(
                        group => _configurationWizardService.GetGroups(_productDefinitionGraph, group, ReturnGroupTypes.Both))
                    .ToDictionary(category => category,
                        category =>
                        {
                            var selectionCategory = new SelectionCategory(category.Name, category.Type, null);
                            selectionCategory.Id = category.Id;
                            return selectionCategory;
                        });

            foreach (var filter in assistantFilters)
            {
                FilterOptions.AddRange(GetOptimizedFilterOption(filter));
            }

            // Passing null is enough because the handler ignores its argument and recomputes from
            // all options.
            OnOptionChanged(null);
            RefreshCommands();
        }

        /// <summary>
        /// Recomputes everything from the current option values; the argument is not read, so every
        /// trigger costs the same full pass.
        /// </summary>
        private void OnOptionChanged(FilterOptionViewModel filterOption)
        {
                var activeOptions = FilterOptions.Where(option => null != option.Value).Select(option => option.Option)
                    .ToList();

                double? performanceRequirement = null;

                if (HasPerformanceInformations)
                {
                    var deviceFamily = CatalogItemHelper.TryGetDeviceFamily(CatalogItem);
                    // Performance requirements are computed only for the Ipc device family; any
                    // other family, or none, stops the update with an exception.
                    if (null == deviceFamily || deviceFamily.Name != "Ipc")
                    {
                        throw new CatalogPresenterException(
                            "Performance calculations for non-IPC are not specified.");
                    }

                    var optionToFilterItem = _configurationWizardAssistantFilter.GetActiveOptionToFilterItemMap(
                        _productDefinitionGraph, activeOptions);
                    // The requirement is derived from the map between active options and their
                    // filter items and is then applied to every device's performance items.
                    performanceRequirement =
                        IpcAssistentPerformanceCalculationHelper.CalculatePerformanceRequirementForFilterSettings(
                            optionToFilterItem);
                }

                // Cleared and refilled in place, so bindings to the same collection see the new
                // device list.
                FilterItems.Clear();
                FilterItems.AddRange(CalculateFilterItems(activeOptions, performanceRequirement));
                RaiseOptionChanged();
                RaiseOptionChanged();
                RefreshCommands();

                //Refresh Options
                var tasks = new List<Task>();
                foreach (var option in FilterOptions)
                {
                    // Each option refreshes on a thread-pool task; because the foreach variable is
                    // fresh on each iteration, each task refreshes its own option.
                    var task = Task.Factory.StartNew((() =>
                    {
                        option.Refresh();
                    }));
                    tasks.Add(task);
                }
                // Blocks the caller until all refreshes finish; an exception from any of them
                // surfaces here wrapped in an AggregateException.
                Task.WaitAll(tasks.ToArray());
            
        }

        /// <summary>
        /// Represents the defined logic to reset a given category.
        /// </summary>
        /// <param name="category">
        /// The category to reset as <see cref="SelectionCategory" />.
        /// </param>
        protected override void OnResetCategoryCommandExecute(SelectionCategory category)
        {
            // A null category is ignored, and nothing is recomputed.
            if (null == category)
            {
                return;
            }

            // All options of the category are reset first, and the filter items are recomputed
            // once afterwards.
            FilterOptions.Where(option => option.Category == category)
                .ForEach(option => option.ResetOption());

            OnOptionChanged(null);
        }

        /// <summary>
        /// Resets filter.
        /// </summary>
        public override void ResetFilter()
        {
            // Unlike the category reset, this rebuilds all option view models instead of clearing
            // values on the existing ones.
            LoadFilterStructure();
        }

        private void ResetFilterOptions()
        {
            // Goes through the FilterOptions getter so the collection exists before the field is
            // cleared directly below.
            FilterOptions.ForEach(filterOption =>
            {
                if (null == filterOption)
                {
                    return;
                }

                filterOption.OptionChanged -= OnOptionChanged;
                filterOption.Dispose();
            });

            _filterOptions.Clear();
        }

        #endregion
    }
}
