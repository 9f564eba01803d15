/*
 * Turns a catalog filter item into an openable filter: setting Open true builds a presenter on a
 * background task and, back on the UI context, shows it inline or in a modal popup depending on
 * the item's FilterVisualizationStyle property. GetFilterPresenter chooses the presenter from the
 * FilterType and FilterName properties read in the constructor and caches it in _filterPresenter,
 * while FilterContent holds only the inline one. IsLoading stays true while a presenter is built
 * or its items are changing. FilterBaseCatalogItems feeds the decision-graph presenter and is
 * pushed into it on every change.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.DesignPatterns;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details
{
    internal class FilterViewModel : CatalogItemViewModel
    {
        /// <summary>
        /// Resource id passed to TextProvider for the label that Text shows while an open filter
        /// has inline content.
        /// </summary>
        private const string ActiveFilterTextId = "Catalog.Filter.ActiveFilter";

        private readonly string _filterName;
        private readonly string _filterType;

        private ObservableCollection<CatalogItemViewModel> _filterBaseCatalogItems;
        private FilterPresenterViewModel _filterContent;
        private FilterPresenterViewModel _filterPresenter;
        private string _filterVisualizationMode;

        private bool _isLoading;

        private bool _open;

        public FilterViewModel(CatalogItem catalogItem, CatalogMetaInfos metaInfos) : base(catalogItem, metaInfos)
        {
            // FilterType and FilterName are read once here, so GetFilterPresenter never sees later
            // changes to those properties.
            IsDirectSelectable = false;

            _filterType = ProductService.GetPropertyValueById(CatalogItem.Id, "FilterType").AsString();
            _filterName = ProductService.GetPropertyValueById(CatalogItem.Id, "FilterName").AsString();

            // Going through the property creates the collection, so the handler is attached before
            // any item can be added.
            FilterBaseCatalogItems.CollectionChanged += OnFilterBaseCatalogItemsChanged;
        }

        public ObservableCollection<CatalogItemViewModel> FilterBaseCatalogItems
        {
            get { return _filterBaseCatalogItems ?? (_filterBaseCatalogItems = new ObservableCollection<CatalogItemViewModel>()); }
        }

        public FilterPresenterViewModel FilterContent
        {
            get { return _filterContent; }
            set
            {
                _filterContent = value;

                RaisePropertyChanged(() => FilterContent);
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Only a non-empty style is cached, so an empty value is looked up from the product
        /// service again on every read.
        /// </summary>
        public string FilterVisualizationMode
        {
            get
            {
                if (!string.IsNullOrEmpty(_filterVisualizationMode))
                {
                    return _filterVisualizationMode;
                }

                _filterVisualizationMode = ProductService.GetPropertyValueById(CatalogItem.Id, "FilterVisualizationStyle").AsString();

                return _filterVisualizationMode;
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;

                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// The field is set before OpenFilter or CloseFilter runs, so the Open check in
        /// ApplyFilterPresenter sees the new state; setting true again while already open starts
        /// another load.
        /// </summary>
        public bool Open
        {
            get { return _open; }
            set
            {
                _open = value;
                if (_open)
                {
                    OpenFilter();
                }
                else
                {
                    CloseFilter();
                }

                RaisePropertyChanged(() => Open);
            }
        }

        public DelegateCommand ResetCommand { get; set; }

        /// <summary>
        /// While open with inline content, shows the localized active-filter label plus the count,
        /// so label L with three active filters gives "L (3)"; otherwise, including popup mode
        /// where FilterContent stays null, the base text.
        /// </summary>
        public override string Text
        {
            get
            {
                if (!Open || _filterContent == null)
                {
                    return base.Text;
                }

                var active = TextProvider.GetText(ActiveFilterTextId);

                return string.Format("{0} ({1})", active, _filterContent.ActiveFilterCount);
            }
        }

        /// <summary>
        /// Runs on the UI scheduler after GetFilterPresenter finishes, and ends loading first
        /// whatever the outcome. Exception is tested before Result because reading Result of a
        /// faulted task rethrows; a fault or a null presenter is only logged.
        /// </summary>
        private void ApplyFilterPresenter(Task<FilterPresenterViewModel> taskResult)
        {
            IsLoading = false;
            if (taskResult == null || taskResult.Exception != null || taskResult.Result == null)
            {
                Logger.Error(new CatalogPresenterException(string.Format("Content of filter could not load. Look at inner exception: {0}", taskResult?.Exception), taskResult?.Exception), this);
                return;
            }

            // The filter may have been closed while the presenter was still loading.
            if (!Open)
            {
                return;
            }

            // Bar puts the presenter inline and tracks its change events; Popup shows it modally
            // and acts on how the popup closed; any other style throws.
            switch (FilterVisualizationMode)
            {
                case "Bar":
                    FilterContent = taskResult.Result;
                    FilterContent.FilterItemsChanged += OnFilterItemsChanged;
                    FilterContent.FilterItemsChanging += OnFilterItemsChanging;
                    break;
                case "Popup":
                    var popupResult = PopupService.ShowModal<FilterPopupView>(new FilterWrapperViewModel(CatalogItem.Text, taskResult.Result));

                    // Cancel or Exception sets Open false, which runs CloseFilter; Ok or
                    // CompleteSuccess publishes a CreationByFilterMessage whose action is
                    // ResultInfos cast with as, so null if it is not an Action; any other state
                    // throws.
                    if (popupResult.ResultState == PopupCloseStates.Cancel || popupResult.ResultState == PopupCloseStates.Exception)
                    {
                        Open = false;
                    }
                    else if (popupResult.ResultState == PopupCloseStates.Ok || popupResult.ResultState == PopupCloseStates.CompleteSuccess)
                    {
                        Messenger.Publish(new CreationByFilterMessage(this, MetaInfos, popupResult.ResultInfos as Action));
                    }
                    else
                    {
                        throw new NotImplementedException("Other filter-popup behavior is still unspecified.");
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException("FilterVisualizationMode", FilterVisualizationMode, string.Format("Invalid value of filter visualization mode (VALUE: {0})", FilterVisualizationMode));
            }
        }

        /// <summary>
        /// Detaches both change handlers before dropping the content, so the released presenter no
        /// longer raises changes on this view model; the presenter stays cached in _filterPresenter
        /// and is not disposed here.
        /// </summary>
        private void CloseFilter()
        {
            if (FilterContent != null)
            {
                FilterContent.FilterItemsChanged -= OnFilterItemsChanged;
                FilterContent.FilterItemsChanging -= OnFilterItemsChanging;
            }

            FilterContent = null;
        }

        /// <summary>
        /// Detaches the base-items handler and disposes both the shown content and the cached
        /// presenter, which may be the same object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            FilterBaseCatalogItems.CollectionChanged -= OnFilterBaseCatalogItemsChanged;

            if (_filterContent != null)
            {
                _filterContent.FilterItemsChanged -= OnFilterItemsChanged;
                _filterContent.Dispose();
            }

            if (_filterPresenter != null)
            {
                _filterPresenter.FilterItemsChanged -= OnFilterItemsChanged;
                _filterPresenter.Dispose();
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. DeviceType builds a decision-graph presenter over the
        /// current base items and keeps it across opens; Assistant keeps its presenter only in Bar
        /// mode and otherwise creates a new wizard each time; UserSelection requires FilterName,
        /// builds the AS-Interface presenter for that name and otherwise returns whatever
        /// _filterPresenter already holds, possibly null. A thrown exception reaches
        /// ApplyFilterPresenter as the task's fault.
        /// </summary>
        private FilterPresenterViewModel GetFilterPresenter()
        {
            switch (_filterType)
            {
                case "DeviceType":
                    if (_filterPresenter != null)
                    {
                        return _filterPresenter;
                    }

                    _filterPresenter = new DecisionGraphFilterViewModel(CatalogItem, FilterBaseCatalogItems.Select(item => new CatalogFilterItem(item.CatalogItem)));
                    break;
                case "Assistant":
                    if (_filterPresenter != null && FilterVisualizationMode == "Bar")
                    {
                        return _filterPresenter;
                    }

                    if (FilterVisualizationMode == "Bar")
                    {
                        _filterPresenter = new ConfigurationWizardBarViewModel(CatalogItem);
                    }
                    else
                    {
                        _filterPresenter = new ConfigurationWizardAssistantViewModel(CatalogItem);
                    }

                    break;
                case "UserSelection":
                    if (string.IsNullOrEmpty(_filterName))
                    {
                        throw new CatalogPresenterException(string.Format("user selection filter/assistant need value of property key '{0}'", "FilterName"));
                    }

                    // specific Presenter
                    if (_filterName == "AS-Interface")
                    {
                        _filterPresenter = new AsiSystemAssistantViewModel(CatalogItem);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException("_filterType", _filterType, string.Format("Invalid value of filter type (VALUE: {0})", _filterType));
            }

            return _filterPresenter;
        }

        /// <summary>
        /// Only a decision-graph presenter uses the base items; on any change the whole list is
        /// rewrapped and handed over, not just the added or removed entries.
        /// </summary>
        private void OnFilterBaseCatalogItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (!(FilterContent is DecisionGraphFilterViewModel))
            {
                return;
            }

            var filterItems = FilterBaseCatalogItems.Select(item => new CatalogFilterItem(item.CatalogItem));
            ((DecisionGraphFilterViewModel) (object) FilterContent).UpdateInitialFilterItems(filterItems);
        }

        /// <summary>
        /// Raised by the presenter after its items change: refreshes bindings to the content and to
        /// the count in Text, and ends the loading state that OnFilterItemsChanging started.
        /// </summary>
        private void OnFilterItemsChanged()
        {
            RaisePropertyChanged(() => FilterContent);
            RaisePropertyChanged(() => Text);

            IsLoading = false;
        }

        private void OnFilterItemsChanging()
        {
            IsLoading = true;
        }

        private void OnResetCommandExecute()
        {
            FilterContent?.ResetFilter();
        }

        /// <summary>
        /// Must run on a thread with a synchronization context, usually the UI thread, because
        /// FromCurrentSynchronizationContext throws otherwise; the presenter is built in the
        /// background and ApplyFilterPresenter runs back on that context.
        /// </summary>
        private void OpenFilter()
        {
            IsLoading = true;
            var taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(GetFilterPresenter)
                .ContinueWith(ApplyFilterPresenter, taskScheduler);
        }

        internal override void RefreshCommands()
        {
            base.RefreshCommands();

            ResetCommand?.RaiseCanExecuteChanged();
        }

        internal override void RegistCommands()
        {
            base.RegistCommands();

            // The reset command can always execute; it does nothing while there is no content.
            ResetCommand = new DelegateCommand(OnResetCommandExecute, () => true);
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            ResetCommand = null;
        }
    }
}
