/*
 * Presents one SmartFilterCategory and one FilterCriterionViewModel per criterion in it. A
 * UserFilter flag starts true only for categories marked OnlyUserVisible. Switching it off,
 * directly or through the remove command, resets every criterion to its default value.
 * RefreshAvailability passes the currently active criteria down to each criterion and re-evaluates
 * the remove command. The constructor must register the command before loading criteria, and Reset
 * drops the command again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.ViewModels
{
    public class FilterCategoryViewModel:ViewModelBase
    {
        #region Fields

        private readonly SmartFilterCore _smartFilterCore;

        #endregion

        #region Ctor

        public FilterCategoryViewModel(SmartFilterCategory filterCategory, SmartFilterCore smartFilterCore)
        {
            FilterCategory = filterCategory;
            _smartFilterCore = smartFilterCore;
            // The initial value goes into the field, not the property. FilterCriteria is still
            // null at this point, and the setter would call ForEach on it when the value is false.
            _userFilter = FilterCategory.CategoryVisibility == SmartFilterCategory.SmartFilterCategoryVisibility.OnlyUserVisible;

            RegisterCommands();
            LoadFilterCriteria();
        }

        #endregion

        #region Properties

        internal SmartFilterCategory FilterCategory { get; private set; }

        public string FilterComment
        {
            get
            {
                // Any exception from GetIdText is caught, logged as a warning and turned into
                // null, so the bound comment shows nothing instead of failing.
                try
                {
                    return _smartFilterCore.ProductService.GetIdText(FilterCategory.Comment, _smartFilterCore.LocaleAppComponent.CurrentCulture);
                }
                catch
                {
                    _smartFilterCore.Logger.Warning("Empty id for filter category comment!", this);

                    return null;
                }
            }
        }

        public List<FilterCriterionViewModel> FilterCriteria { get; private set; }

        public string FilterName
        {
            // Unlike FilterComment, this lookup has no catch, so a failure in GetIdText propagates
            // to the caller.
            get { return _smartFilterCore.ProductService.GetIdText(FilterCategory.Name, _smartFilterCore.LocaleAppComponent.CurrentCulture); }
        }

        public DelegateCommand RemoveFilterCategoryCommand { get; set; }

        public bool ShowFilterCategoryComment
        {
            // Checks the raw comment id, not the resolved text, so a non-empty id whose lookup
            // fails still shows the comment area with a null comment.
            get { return !string.IsNullOrEmpty(FilterCategory.Comment); }
        }

        private bool _userFilter;
        public bool UserFilter
        {
            get { return _userFilter; }
            set
            {
                _userFilter = value;
                // Only a false value resets the criteria via SetDefaultValue; setting true leaves
                // them unchanged. The notification is raised even when the value did not change.
                if (!_userFilter)
                    FilterCriteria.ForEach(item => item.SetDefaultValue());

                RaisePropertyChanged(() => UserFilter);
            }
        }

        #endregion

        #region Methodes

        private void LoadFilterCriteria()
        {
            // Each criterion view model gets the shared core, and the list is materialized once,
            // so later reads use these same instances.
            FilterCriteria = FilterCategory.FilterCriteria.Select(fc => new FilterCriterionViewModel(fc, _smartFilterCore)).ToList();
        }

        #region ICommand Members

        #region RemoveFilterCategoryCommand

        private bool OnRemoveFilterCategoryCanExecute()
        {
            // Always true, so the remove command is always enabled while it exists.
            return true;
        }

        private void OnRemoveFilterCategoryExecute()
        {
            // Goes through the property, so the criteria reset and the UserFilter notification
            // both happen.
            UserFilter = false;
        }

        #endregion

        #endregion

        #region Others

        /// <summary>
        /// Every criterion receives the same active-criteria sequence. The null check covers calls
        /// made after Reset has dropped the command.
        /// </summary>
        public void RefreshAvailability(IEnumerable<SmartFilterCriterion> activeFilterCriteria)
        {
            foreach (var filtercriterion in FilterCriteria)
                filtercriterion.RefreshAvailability(activeFilterCriteria);

            if (null != RemoveFilterCategoryCommand)
                RemoveFilterCategoryCommand.RaiseCanExecuteChanged();
        }

        private void RegisterCommands()
        {
            RemoveFilterCategoryCommand = new DelegateCommand(OnRemoveFilterCategoryExecute, 
                                                              OnRemoveFilterCategoryCanExecute);
        }

        public override void Reset()
        {
            // The command is dropped before the base reset runs, so later RefreshAvailability
            // calls skip RaiseCanExecuteChanged.
            UnregisterCommands();

            base.Reset();
        }

        public void ResetFilters()
        {
            // Only clears selection; unlike switching UserFilter off, it does not call
            // SetDefaultValue.
            FilterCriteria.ForEach(fc => fc.IsSelected = false);
        }

        protected void UnregisterCommands()
        {
            RemoveFilterCategoryCommand = null;
        }
        #endregion

        #endregion
    }
}
