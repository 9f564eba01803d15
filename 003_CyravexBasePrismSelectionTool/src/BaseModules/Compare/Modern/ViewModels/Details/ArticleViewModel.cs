using System.Diagnostics;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details
{
    /// <summary>
    /// The detailed view-model of a compared article.
    /// </summary>
    [DebuggerDisplay("ArticleNumber={ArticleNumber}, Text={Text}, Properties-Count={Properties.Count}, IsInvalid={IsInvalidToCompare}")]
    internal class ArticleViewModel : CompareItemViewModel
    {

        #region Constructors

        /// <summary>
        /// Constructor of the ArticleViewModel.
        /// </summary>
        /// <param name="compareItem">
        /// The detailed product instance.
        /// </param>
        public ArticleViewModel(CatalogItem compareItem)
            : base(compareItem)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the article number.
        /// </summary>
        public string ArticleNumber
        {
            get
            {
                // Mlfb is shown as the article number.
                return CompareItem.Mlfb;
            }
        }

        /// <summary>
        /// Gets the single price.
        /// </summary>
        public string SinglePrice
        {
            get
            {
                // Null until UpdateSinglePrice supplies commercial data, so the price cell stays
                // empty until then.
                if (_commercialData != null)
                {
                    // Shows the price for quantity 1 in the currency of the commercial data.
                    return CurrencyHelper.GetDisplayedPrize(_commercialData.Currency, _commercialData.GetPrice(1), false, true);
                }
                return null;
            }
        }

        #endregion

        private CommercialData _commercialData;

        /// <summary>
        /// Updates the item view-model with the given commercial data.
        /// </summary>
        /// <param name="commercialData">
        /// The commercial data.
        /// </param>
        public void UpdateSinglePrice(CommercialData commercialData)
        {
            _commercialData = commercialData;

            // Notifies bindings, since SinglePrice is computed and has no setter of its own.
            RaisePropertyChanged(() => SinglePrice);
        }

    }
}
