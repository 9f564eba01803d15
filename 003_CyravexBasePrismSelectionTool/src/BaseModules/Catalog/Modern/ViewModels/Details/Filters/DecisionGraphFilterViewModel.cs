using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
  /// <summary>
  /// ViewModel for decision graph filtering. 
  /// </summary>
  class DecisionGraphFilterViewModel : FilterPresenterViewModel
  {
    private IDecisionGraph _decisionGraph;
    private IDecisionGraphEvaluationService _decisionGraphEvaluationService;
    private IDecisionGraphService _decisionGraphService;
    private ObservableCollection<FilterOptionViewModel> _filterOptions;
    private List<CatalogFilterItem> _initialFilterItems; 

    /// <summary>
    /// Constructor for DecisionGraphFilterViewModel.
    /// </summary>
    /// <param name="catalogItem">The catalog item that is to be filtered.</param>
    /// <param name="initialFilterItems">CatalogFilterItems from the last step.</param> 
    public DecisionGraphFilterViewModel(CatalogItem catalogItem, IEnumerable<CatalogFilterItem> initialFilterItems)
      : base(catalogItem)
    {
      // The list is copied, so later changes to the caller's sequence do not affect preview
      // counts; a null argument throws here.
      _initialFilterItems = initialFilterItems.ToList();
    }

    /// <summary>
    /// Count of possible filter steps.
    /// </summary>
    public override int ActiveFilterCount
    {
      // Counts options that currently hold a value, so a reset option drops out of the count.
      get { return FilterOptions.Count(option => option.Value != null); }
    }

    /// <summary>
    /// Collection of FilterOptionViewModels for all selection options available for the current graph.
    /// </summary>
    public ObservableCollection<FilterOptionViewModel> FilterOptions
    {
      get { return _filterOptions ?? (_filterOptions = new ObservableCollection<FilterOptionViewModel>()); }
    }

    /// <summary>
    /// Calculates what articles would result if all options are fulfilled at this point.
    /// Used to preview the current filter state.
    /// </summary>
    /// <returns>The filtered catalog items for preview.</returns>
    private IEnumerable<CatalogItem> CalculateFilterItems()
    {
      var articles = new List<CatalogItem>();

      // The sub graph reflects the options set so far; a null graph yields an empty preview list
      // rather than an error.
      var graph = _decisionGraphEvaluationService.CreateSubGraph(_decisionGraph, LocaleAppComponent.CurrentCulture, false);
      if (graph == null)
      {
        return articles;
      }

      var devices = graph.GetIdentifiables<Device>();
      // Devices and articles are merged into one list, tagged "DeviceType" and "Article" so the
      // two kinds stay distinguishable.
      articles.AddRange(devices.Select(device => new CatalogItem(device.ProductType, null, null, "DeviceType")));

      var graphIdentifiables = graph.GetIdentifiables<Article>();
      articles.AddRange(graphIdentifiables.Select(article => new CatalogItem(article.Mlfb, null, null, "Article")));

      return articles;
    }

    internal override void DefineServices()
    {
      base.DefineServices();
      var serviceLocator = ServiceLocator.Current;
      // Without a service locator both services stay null, and InitFilter or any preview count
      // would then fail on first use.
      if (serviceLocator == null)
      {
        return;
      }

      _decisionGraphEvaluationService = serviceLocator.GetInstance<IDecisionGraphEvaluationService>();
      _decisionGraphService = serviceLocator.GetInstance<IDecisionGraphService>();
    }

    /// <summary>
    /// Cleans up the filter view.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Handlers are detached before disposing so a late OptionChanged cannot recalculate on a
      // disposed filter; this assumes InitFilter has run, otherwise _filterOptions is null.
      _filterOptions.ForEach(option =>
      {
        option.OptionChanged -= OnOptionChanged;
        option.Dispose();
      });
      _filterOptions.Clear();
    }

    /// <summary>
    /// Find the number of possible filtered results.
    /// </summary>
    /// <param name="option">The option to be filtered.</param>
    /// <returns>The number of possible results.</returns>
    private int GetPreviewResultCount(SelectionOption option)
    {
      // Counts are restricted to the targets of the items passed in from the previous step, so a
      // new step list changes every preview.
      return _decisionGraphEvaluationService.GetCountOfIdentifiablesForOption(
        _initialFilterItems.Select(item => item.TargetCatalogItem.Id), option, _decisionGraph, LocaleAppComponent.CurrentCulture);
    }

    /// <summary>
    /// Creates the filters according to the selection options.
    /// </summary>
    protected override void InitFilter()
    {
      // The graph must be set on the service before GetGraph, which returns the graph for this
      // catalog item.
      _decisionGraphService.SetGraph(CatalogItem);
      _decisionGraph = _decisionGraphService.GetGraph();

      FilterItems.Clear();
      FilterItems.AddRange(CalculateFilterItems().Select(item => new CatalogFilterItem(item)));

      foreach (var category in _decisionGraph.GetSelectionCategories())
      {
        // Each option subscribes to OnOptionChanged; Dispose is the only place that unsubscribes.
        FilterOptions.AddRange(_decisionGraph.GetSelectionOptions(category).Select(option =>
        {
          var optionViewModel = new FilterOptionViewModel(option, category, GetPreviewResultCount);
          optionViewModel.OptionChanged += OnOptionChanged;
          return optionViewModel;
        }));
      }

      RefreshCommands();
      RaiseOptionChanged();
    }

    /// <summary>
    /// Recalculates the filter items and notifies subscribers.
    /// </summary>
    /// <param name="filterOption">The FilterOptionViewModel that was changed.</param>
    private void OnOptionChanged(FilterOptionViewModel filterOption)
    {
      // Subscribers are told before and after the item list is rebuilt, so they never act on a
      // half-filled list.
      RaiseOptionChanging();
      FilterItems.Clear();
      FilterItems.AddRange(CalculateFilterItems().Select(item => new CatalogFilterItem(item)));
      RaiseOptionChanged();
      RefreshCommands();
      // Every option is refreshed, not only the changed one, because one choice changes the
      // preview counts of all others.
      foreach (var option in FilterOptions)
      {
        option.Refresh();
      }
    }

    /// <summary>
    /// Resets all filter options of the given category.
    /// </summary>
    /// <param name="category">The category whose options are reset.</param>
    protected override void OnResetCategoryCommandExecute(SelectionCategory category)
    {
      if (null == category)
      {
        return;
      }

      FilterOptions.Where(option => option.Category == category).
        ForEach(option => option.ResetOption());
      // Null is passed because several options may have changed; OnOptionChanged does not use its
      // argument.
      OnOptionChanged(null);
    }

    /// <summary>
    /// Resets all filter options.
    /// </summary>
    public override void ResetFilter()
    {
      FilterOptions.ForEach(option => option.ResetOption());
      OnOptionChanged(null);
    }

    /// <summary>
    /// Updates the initial CatalogFilterItems.
    /// </summary>
    /// <param name="newInitialFilterItems"></param>
    public void UpdateInitialFilterItems(IEnumerable<CatalogFilterItem> newInitialFilterItems)
    {
      // Recalculation follows immediately so preview counts match the new starting set.
      _initialFilterItems = newInitialFilterItems.ToList();
      OnOptionChanged(null);
    }
  }
}
