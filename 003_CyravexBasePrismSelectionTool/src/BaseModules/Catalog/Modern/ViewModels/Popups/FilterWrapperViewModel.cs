using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups
{
    /// <summary>
    /// Wrapper for a FilterView with popup header
    /// </summary>
    internal class FilterWrapperViewModel : BasePopupViewModel
    {
        /// <summary>
        /// The filter is used right away, so a null filter throws here; the handler is removed
        /// again in Dispose.
        /// </summary>
        public FilterWrapperViewModel(string filterName, FilterPresenterViewModel filter)
        {
            Filter = filter;
            Filter.FilterSuccess += OnFilterSuccess;
            FilterName = filterName;
        }
        public FilterPresenterViewModel Filter { get; private set; }
        /// <summary>
        /// Gets the FilterName Part of the popup header
        /// </summary>
        public string FilterName { get; private set; }

        /// <summary>
        /// Disposes the view model
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (Filter != null)
            {
                Filter.FilterSuccess -= OnFilterSuccess;
                Filter.Dispose();
            }
            Filter = null;
            FilterName = null;
        }

        #region PrivateMethods

        /// <summary>
        /// Handle successful selection
        /// </summary>
        private void OnFilterSuccess()
        {
            // The popup result is the filter's creation function, not the filter itself.
            ClosePopup(PopupCloseStates.CompleteSuccess, Filter.CreationByFilterFunc);
        }
        #endregion Methods
    }
}
