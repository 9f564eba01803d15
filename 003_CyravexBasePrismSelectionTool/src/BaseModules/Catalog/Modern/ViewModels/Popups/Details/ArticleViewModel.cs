using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups.Details
{
    /// <summary>
    /// Represents an article of the assistant articles popup
    /// </summary>
    internal class ArticleViewModel : ViewModelBase
    {
        /// <summary>
        /// SinglePrice is set later, after construction, by the price callback of the popup.
        /// </summary>
        public ArticleViewModel(string articleNumber, string text)
        {
            ArticleNumber = articleNumber;
            Text = text;
        }
        /// <summary>
        /// Gets article number
        /// </summary>
        public string ArticleNumber { get; }

        /// <summary>
        /// The single price
        /// </summary>
        public string SinglePrice
        {
            get { return _singlePrice; }
            set
            {
                _singlePrice = value;
                RaisePropertyChanged(() => SinglePrice);
            }
        }

        private string _singlePrice;

        /// <summary>
        /// Gets text
        /// </summary>
        public string Text { get; }
    }
}
