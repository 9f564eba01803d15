using System.Collections.Generic;

using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.ViewModels
{
    /// <summary>
    /// View model for one filter criterion: its selection is announced by a
    /// <see cref="SmartFilterSettingChangedMessage"/>, and it is available while choosing it still
    /// leaves articles.
    /// </summary>
    public class FilterCriterionViewModel : ViewModelBase
    {
        #region Fields

        private readonly SmartFilterCore _smartFilterCore;
        private bool _isAvailable = true;
        private bool _isSelected;

        #endregion

        #region Ctor

        public FilterCriterionViewModel(SmartFilterCriterion filterCriterion, SmartFilterCore smartFilterCore)
        {
            FilterCriterion = filterCriterion;
            _smartFilterCore = smartFilterCore;
        }

        #endregion

        #region Properties

        public SmartFilterCriterion FilterCriterion { get; private set; }

        public bool IsAvailable
        {
            get { return _isAvailable; }
            private set
            {
                _isAvailable = value;
                RaisePropertyChanged(() => IsAvailable);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                _smartFilterCore.Messenger.Publish(new SmartFilterSettingChangedMessage(this, FilterCriterion));
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// A selected criterion stays available; any other one is available when adding it to the
        /// active criteria still leaves at least one article.
        /// </summary>
        public void RefreshAvailability(IEnumerable<SmartFilterCriterion> activeFilterCriteria)
        {
            var parameter = _smartFilterCore.SmartFilterServiceParameter;
            IsAvailable = IsSelected || _smartFilterCore.SmartFilterService.HasArticlesSatisfyingAdditionalCriterion(
                parameter.MlfbsToFilter, parameter.ArticleProperties, activeFilterCriteria, FilterCriterion);
        }

        public void SetDefaultValue()
        {
            IsSelected = false;
        }

        #endregion
    }
}
