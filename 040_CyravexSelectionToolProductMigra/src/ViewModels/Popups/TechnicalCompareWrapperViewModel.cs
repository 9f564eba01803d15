/*
 * Popup view model that hosts a technical comparison area and closes the popup with the MLFB the
 * user picks. Every Refresh disposes the current area and creates a new one from
 * TechnicalCompareFactory before loading the MLFBs to compare. Reset disposes the area before
 * resetting the popup. Selecting an article in the area calls SelectArticle, which closes the
 * popup with an Ok state and that MLFB as its result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Popups
{
    internal class TechnicalCompareWrapperViewModel : BasePopupViewModel
    {
        #region Properties
        private ITechnicalCompareArea _compareArea;
        /// <summary>Gets or sets the compare area.</summary>
        /// <value>The compare area.</value>
        public ITechnicalCompareArea CompareArea
        {
            get
            {
                return _compareArea;
            }
            set
            {
                _compareArea = value;
                RaisePropertyChanged(() => CompareArea);
            }
        }
        #endregion

        #region Constructor
        public TechnicalCompareWrapperViewModel()
        {
            DefineCompareArea();
        }
        #endregion

        #region Methods
        private void DefineCompareArea()
        {
            // Disposing the previous area first leaves at most one live area per popup.
            ResetCompareArea();
            // FromCurrentSynchronizationContext throws InvalidOperationException when the calling
            // thread has no synchronization context, so the constructor and Refresh must run on
            // such a thread, for example the UI thread.
            var additionalParams = new object[]
            {
                TaskScheduler.FromCurrentSynchronizationContext(),
                TechnicalCompareOptions.Highlightcompare,
                TechnicalCompareOptions.EnableArticleSelection
            };

            CompareArea = TechnicalCompareFactory.GetTechnicalCompareArea(true, additionalParams, SelectArticle);
        }

        public void Refresh(IEnumerable<string> mlfbsToCompare, bool ignoreProductGroups = false)
        {
            base.Refresh();
            DefineCompareArea();
            // The null-conditional skips loading when the factory returned no area. No second list
            // of MLFBs is passed, only an empty one.
            CompareArea?.Refresh(mlfbsToCompare.ToList(), new List<string>(), false, ignoreProductGroups);
        }

        public override void Reset()
        {
            ResetCompareArea();
            base.Reset();
        }

        private void ResetCompareArea()
        {
            CompareArea?.Dispose();
            CompareArea = null;
        }

        /// <summary>Exceutes when an article was selected in the compare view.</summary>
        /// <param name="selectedMlfb">The selected MLFB.</param>
        private void SelectArticle(string selectedMlfb)
        {
            ClosePopup(PopupCloseStates.Ok, selectedMlfb);
        }
        #endregion
    }
}
