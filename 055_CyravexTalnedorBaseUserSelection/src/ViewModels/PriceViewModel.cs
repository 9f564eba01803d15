using System.Linq.Expressions;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    public class PriceViewModel
        : ViewModelBase
    {
        /// <summary>
        /// Kept public and readonly; it is needed in Reset to detach the handlers.
        /// </summary>
        public readonly IUserSelectionConfiguratorCore _core;

        /// <summary>
        /// Contains the shorthand of the currency (€, $, £, etc.)
        /// </summary>
        private string _currency;

        /// <summary>
        /// Contains price according to the currency and article count
        /// </summary>
        private double _price;

        /// <summary>
        /// Contains currency and price of specific article or variable if not available
        /// </summary>
        private string _totalPrice;

        /// <summary>
        /// Constructor for PriceViewModel
        /// </summary>
        /// <param name="core">core of the user selection</param>
        /// <param name="mlfb">MLFB of the selected article</param>
        /// <param name="count">Article-count</param>
        /// <param name="device">Article-device the article was selected for</param>
        public PriceViewModel(IUserSelectionConfiguratorCore core, string mlfb, int count, PreviewDevice device)
        {
            _core = core;
            Mlfb = mlfb;
            Count = count;
            Device = device;

            // The price is resolved once immediately, and again whenever the core reports an
            // update.
            OnPricesUpdated();
            // These subscriptions keep the view model reachable from the core until Reset removes
            // them.
            _core.PricesUpdated += OnPricesUpdated;
            _core.PricesVisibilityChanged += OnPricesVisibilityChanged;
        }

        /// <summary>
        /// Price of an article that was selected for no preview device
        /// </summary>
        public PriceViewModel(IUserSelectionConfiguratorCore core, string mlfb, int count)
            : this(core, mlfb, count, null)
        {
        }

        /// <summary>
        /// Returns true if prices can be shown
        /// </summary>
        public bool ShowPrice => _core?.CanGetPrices ?? false;

        /// <summary>
        /// Count of the article
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// The currency of the article
        /// </summary>
        public string Currency
        {
            get { return _currency; }
            private set
            {
                if (value == _currency)
                {
                    return;
                }

                _currency = value;
                RaisePropertyChanged(() => Currency);
            }
        }

        /// <summary>
        /// Parent-device the article was selected for
        /// </summary>
        public PreviewDevice Device { get; }

        /// <summary>
        /// MLFB of the article
        /// </summary>
        public string Mlfb { get; }

        /// <summary>
        /// Local currency value
        /// </summary>
        public double Price
        {
            get { return _price; }
            private set
            {
                if (value.Equals(_price))
                {
                    return;
                }

                _price = value;
                RaisePropertyChanged(() => Price);
            }
        }

        /// <summary>
        /// Returns true if prices are available
        /// </summary>
        public bool PriceAvailable => !string.IsNullOrEmpty(_totalPrice);

        /// <summary>
        /// Used for the quantity, which should be selected in the export
        /// </summary>
        public virtual string ExportQuantityText
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Currency and price if available, if not returns "on-request"
        /// </summary>
        public string TotalPrice
        {
            get
            {
                if (!string.IsNullOrEmpty(_totalPrice))
                {
                    return _totalPrice;
                }

                // An empty or missing price is shown as the localized on-demand text instead of a
                // blank field.
                return _core.TextAppComponent.GetText("PlantConfigurator.Result.OnDemand");
            }
            private set
            {
                if (value == _totalPrice)
                {
                    return;
                }

                _totalPrice = value;
                RaisePropertyChanged(() => TotalPrice);
            }
        }

        /// <summary>
        /// Gets called, if the prices of the configurator gets updated
        /// Converts the price using the used currency
        /// </summary>
        private void OnPricesUpdated()
        {
            var price = _core.GetPrice(Mlfb);

            // When no price exists, Currency and Price keep their previous values; only
            // PriceAvailable turns false.
            if (price == null)
            {
                TotalPrice = null;
                return;
            }

            Currency = price.Currency;

            // Although named unitPrice, this is the price for Count articles, and it is what the
            // device total adds up.
            var unitPrice = price.GetPrice(Count);
            // Formatted before Price is set, so a PriceChanged handler already sees the matching
            // PriceAvailable state.
            TotalPrice = Cyravex.Base.SelectionTool.Globalization.CurrencyHelper.GetDisplayedPrize(price.Currency, unitPrice, false, false);
            Price = unitPrice;
        }

        private void OnPricesVisibilityChanged()
        {
            RaisePropertyChanged(() => ShowPrice);
        }

        public override void Reset()
        {
            _core.PricesUpdated -= OnPricesUpdated;
            _core.PricesVisibilityChanged -= OnPricesVisibilityChanged;

            base.Reset();
        }
    }
}
