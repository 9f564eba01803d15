/*
 * Drives the smart filter popup. Refresh loads the filter group for the parameter's device type
 * and wraps each category. It then updates criterion availability, fills the article list from the
 * smart filter service, and subscribes to filter-setting messages. Each such message re-queries
 * articles and availability from the currently selected criteria. Selecting an article enables the
 * two create commands, which pass the article's MLFB to the caller's callback and close the popup.
 * Reset, which Dispose also calls, unsubscribes and drops the commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Collections;
using Cyravex.Collections.Specialized;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.ViewModels
{
    public class SmartFilterViewModel : BasePopupViewModel, ISmartFilterArea
    {
        #region Eventhandling

        /// <summary>
        /// Explicit interface event that forwards to the base PopupClosed, so handlers added
        /// through ISmartFilterArea share the base event's invocation list.
        /// </summary>
        event Action<PopupCloseStates, object> ISmartFilterArea.PopupClosed
        {
            add { base.PopupClosed += value; }
            remove { base.PopupClosed -= value; }
        }
        #endregion

        #region Constants

        /// <summary>
        /// Text key looked up through TextAppComponent when Refresh fails; the result becomes
        /// InfoText.
        /// </summary>
        private const string SmartFilterGeneralError = "SmartFilter.GeneralError";

        #endregion

        #region Fields

        private readonly SmartFilterCore _core;
        private readonly SmartFilterParameter _smartFilterParameter;

        private ObservableList<FilterCategoryViewModel> _filterCategories;

        private ObservableList<ArticleDetailsItemViewModel> _filteredArticles;

        private string _infoText;

        private SmartFilterGroup _smartFilterGroup;

        #endregion

        #region Ctor

        public SmartFilterViewModel(SmartFilterParameter smartFilterParameter) : base("")
        {
            _smartFilterParameter = smartFilterParameter;
            // The core only stores the parameter here; its services are resolved on first use,
            // during Refresh.
            _core = new SmartFilterCore(_smartFilterParameter.SmartFilterServiceParameter);
        }

        #endregion

        #region Properties

        private IEnumerable<SmartFilterCriterion> ActiveFilterCriteria
        {
            get
            {
                // Deferred query, re-evaluated on every enumeration, so it reflects the criteria's
                // current IsSelected values. It needs FilterCategories, which Refresh builds.
                return FilterCategories.SelectMany(fc => fc.FilterCriteria).Where(fc => fc.IsSelected).Select(fc => fc.FilterCriterion);
            }
        }

        public DelegateCommand CreateArticleCommand { get; private set; }

        public DelegateCommand CreateMultipleArticlesCommand { get; private set; }

        // Filters
        public ObservableList<FilterCategoryViewModel> FilterCategories
        {
            // Getter only: RefreshFilterCategories replaces the backing field directly, and no
            // change notification is raised for this property.
            get { return _filterCategories; }
        }

        public ObservableList<ArticleDetailsItemViewModel> FilteredArticles
        {
            get { return _filteredArticles; }
            set
            {
                // Assigning the same instance again raises no notification.
                if (Equals(value, _filteredArticles)) return;
                _filteredArticles = value;
                RaisePropertyChanged(() => FilteredArticles);
            }
        }

        public SmartFilterGroup FilterGroup
        {
            get { return _smartFilterGroup; }
        }

        public string InfoText
        {
            get { return _infoText; }
            // Raises a notification on every assignment, including null, which Refresh uses to
            // clear a previous error text.
            set
            {
                _infoText = value;
                RaisePropertyChanged(() => InfoText);
            }
        }

        // Articles
        public DelegateCommand<ArticleDetailsItemViewModel> SelectArticleCommand { get; set; }
        /// <summary>
        /// MLFB of the first selected row, or null if none is selected.
        /// OnSelectArticleCommandExecute keeps at most one row selected, and the can-execute checks
        /// for both create commands depend on this value.
        /// </summary>
        private string SelectedArticle { get { return FilteredArticles.Where(fc => fc.IsSelected).Select(artVm => artVm.Mlfb).FirstOrDefault(); } }

        public SmartFilterServiceParameter SmartFilterServiceParameter { get { return _smartFilterParameter.SmartFilterServiceParameter; } }

        #endregion

        #region Methodes

        private void CreateArticleInternal(string selectedArticleMlfb, bool createMultipleArticles)
        {
            // A null or empty MLFB returns early, so no callback runs and the popup stays open.
            if (string.IsNullOrEmpty(selectedArticleMlfb))
                return;

            // The callback is optional. The popup closes after the callback returns, and Wait
            // blocks until the close operation returned by Execute completes.
            _smartFilterParameter.CreateArticleWithMultiplierAction?.Invoke(selectedArticleMlfb, createMultipleArticles);

            ClosePopupCommand.Execute(null).Wait();
        }

        #endregion

        #region Overrides

        public override void Dispose()
        {
            // Base disposal runs first, then Reset unsubscribes from the messenger and drops the
            // commands.
            base.Dispose();

            Reset();
        }

        private List<FilterCategoryViewModel> GetFilterCategories()
        {
            // Builds one FilterCategoryViewModel per category in the loaded group, all sharing
            // this view model's core.
            return _smartFilterGroup.FilterCategories.Select(category => new FilterCategoryViewModel(category, _core)).ToList();
        }

        private SmartFilterGroup LoadFiltersFromModel()
        {
            // The device family is looked up from the parameter's device type, and both values
            // form the DeviceType used to fetch the filter group. A null result is handled in
            // RefreshFilterCategories.
            var deviceFamily = _core.ProductService.GetDeviceFamily(SmartFilterServiceParameter.DeviceType);
            var deviceType = new DeviceType(SmartFilterServiceParameter.DeviceType, deviceFamily);
            
            return _core.SmartFilterService.GetFilterForDeviceTypeAtCatalogPosition(deviceType, SmartFilterServiceParameter);
        }

        #region ICommand Members

        #region CreateArticleInteractionRequestCommand

        private bool OnCreateArticleCommandCanExecute()
        {
            // Re-evaluated only when RaiseCanExecuteChanged is called, which
            // OnSelectArticleCommandExecute does after every selection.
            return SelectedArticle != null;
        }

        private void OnCreateArticleCommandExecute()
        {
            CreateArticleInternal(SelectedArticle, false);
        }

        #endregion

        #region CreateMultipleArticlesCommand

        private bool OnCreateMultipleArticlesCommandCanExecute()
        {
            return SelectedArticle != null;
        }

        private void OnCreateMultipleArticlesCommandExecute()
        {
            CreateArticleInternal(SelectedArticle, true);
        }

        #endregion

        private void OnFilterSettingChanged(SmartFilterSettingChangedMessage smartFilterSettingChangedMessage)
        {
            // The message payload is not read; the handler works from the criteria's current
            // selection state.
            var activeFilterCriteria = ActiveFilterCriteria;

            string criteriaNames = string.Join(", ", activeFilterCriteria.Select(fs => fs.Name));

            _core.Logger.Info("Applied filter settings: " + criteriaNames, this);

            // Articles are re-queried first, then availability is recomputed from the same active
            // criteria.
            RefreshFilteredArticles();
            RefreshFilterAvailability();
        }

        private void OnSelectArticleCommandExecute(ArticleDetailsItemViewModel selectedArticleDetailsViewModel)
        {
            // Example: with rows A, B and C, selecting B sets A false, B true and C false. Passing
            // null deselects every row, which disables both create commands.
            foreach (var filteredArticle in FilteredArticles)
                filteredArticle.IsSelected = filteredArticle == selectedArticleDetailsViewModel;

            CreateArticleCommand.RaiseCanExecuteChanged();
            CreateMultipleArticlesCommand.RaiseCanExecuteChanged();
        }
        #endregion

        public override void Refresh()
        {
            base.Refresh();

            try
            {
                // Order matters: categories must exist before availability and article refreshes
                // read ActiveFilterCriteria. The subscription is made last, so it is skipped if
                // any earlier step throws.
                InfoText = null;
                RefreshFilterCategories();
                RefreshFilterAvailability();
                RefreshFilteredArticles();
                _core.Messenger.Subscribe<SmartFilterSettingChangedMessage>(OnFilterSettingChanged);
            }
            catch (Exception)
            {
                // On failure the localized general error is shown in InfoText, and the exception
                // is rethrown to the caller.
                InfoText = _core.TextAppComponent.GetText(SmartFilterGeneralError);
                throw;
            }
        }

        private void RefreshFilterAvailability()
        {
            // The deferred ActiveFilterCriteria sequence is passed to each category and evaluated
            // again by each consumer.
            FilterCategories.ForEach(fc => fc.RefreshAvailability(ActiveFilterCriteria));
        }

        private void RefreshFilterCategories()
        {
            _smartFilterGroup = LoadFiltersFromModel();
            // A null filter group yields an empty category list, so no criteria are active and
            // articles are queried with an empty criterion set.
            _filterCategories = _smartFilterGroup != null ? new ObservableList<FilterCategoryViewModel>(GetFilterCategories())
                                                          : new ObservableList<FilterCategoryViewModel>();
        }

        private void RefreshFilteredArticles()
        {
            // Copying into a list fixes the service result, so Count and the projection below do
            // not run the query again. ActiveFilterCriteria is enumerated again for the log line.
            var fittingArticles = new List<string>(_core.SmartFilterService.GetFilteredArticles(SmartFilterServiceParameter.MlfbsToFilter, SmartFilterServiceParameter.ArticleProperties, ActiveFilterCriteria));

            _core.Logger.Info($"{fittingArticles.Count} articles returned for filter criteria: {string.Join(",", ActiveFilterCriteria.Select(fc => fc.Name))}", this);

            var articleDetailsViewModels = fittingArticles.Select(mlfb => new ArticleDetailsItemViewModel(mlfb, _core)).ToList();
            // Each refresh builds new row view models, which start unselected, so any earlier
            // article selection is lost.
            FilteredArticles = new ObservableList<ArticleDetailsItemViewModel>(articleDetailsViewModels);
        }

        protected override void RegistCommands()
        {
            base.RegistCommands();
            // The select handler calls RaiseCanExecuteChanged on both create commands, so all
            // three are created together here and cleared together in UnregistCommands.
            SelectArticleCommand = new DelegateCommand<ArticleDetailsItemViewModel>(OnSelectArticleCommandExecute);
            CreateArticleCommand = new DelegateCommand(OnCreateArticleCommandExecute, OnCreateArticleCommandCanExecute);
            CreateMultipleArticlesCommand = new DelegateCommand(OnCreateMultipleArticlesCommandExecute, OnCreateMultipleArticlesCommandCanExecute);
        }

        public override void RegistEvents()
        {
        }

        public override void Reset()
        {
            // Unsubscribing first stops filter messages from reaching this view model before its
            // commands are dropped.
            _core.Messenger.Unsubscribe<SmartFilterSettingChangedMessage>(OnFilterSettingChanged);
            UnregistCommands();

            base.Reset();
        }

        protected override void UnregistCommands()
        {
            base.UnregistCommands();

            SelectArticleCommand = null;
            CreateArticleCommand = null;
            CreateMultipleArticlesCommand = null;
        }

        public override void UnregistEvents()
        {
        }
        #endregion
    }
}
