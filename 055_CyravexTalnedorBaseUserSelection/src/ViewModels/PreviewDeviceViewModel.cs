using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// Gets the viewmodel of the Preview device
    /// </summary>
    public class PreviewDeviceViewModel
        : ViewModelBase
    {
        private readonly IUserSelectionConfiguratorCore _core;

        private string _totalPrice;

        private bool _totalPriceAvailable;

        /// <summary>
        /// Initializes object
        /// </summary>
        /// <param name="previewDevice">Device containing Article data and other device related information</param>
        /// <param name="core">UserSelectionCore</param>
        public PreviewDeviceViewModel(PreviewDevice previewDevice, IUserSelectionConfiguratorCore core)
        {
            _core = core;
            // Each article becomes a price view model that looks up its own price from the core.
            var prices = previewDevice.Articles.Select(article => new PriceViewModel(_core, article.Mlfb, article.Count, previewDevice));
            // Sorting by Mlfb gives the list a stable order whatever order the device supplies.
            prices = prices.OrderBy(article => article.Mlfb);
            Articles = new ObservableCollection<PriceViewModel>(prices);

            foreach (var priceViewModel in Articles)
            {
                // Any property change on an article, such as price or currency, recalculates the
                // total.
                priceViewModel.PropertyChanged += OnPricesUpdated;
            }

            DeviceType = previewDevice.DeviceType;
            DeviceName = previewDevice.DeviceName;
            ParentName = previewDevice.ParentName;
            // Called after Articles is filled, because the total is derived from it.
            SetTotalPrice();
        }

        /// <summary>
        /// Alls Articles of the preview device 
        /// </summary>
        public ObservableCollection<PriceViewModel> Articles { get; }

        /// <summary>
        /// Name of the Preview Device
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Type of the Preview Device
        /// </summary>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Is true, if a parent name is set
        /// </summary>
        public bool HasParentName => !string.IsNullOrEmpty(ParentName);

        /// <summary>
        /// Parent name of the Preview Device
        /// </summary>
        public string ParentName { get; }

        /// <summary>
        /// Is true, if the prices can be shown
        /// </summary>
        public bool ShowPrices => _core.CanGetPrices;

        /// <summary>
        /// Total price as well as the currency
        /// </summary>
        public string TotalPrice
        {
            get { return _totalPrice; }
            private set
            {
                // value is never null here because SetTotalPrice assigns either an empty string or
                // a formatted price.
                if (value.Equals(_totalPrice))
                {
                    return;
                }

                _totalPrice = value;
                RaisePropertyChanged(() => TotalPrice);
            }
        }

        /// <summary>
        /// Indicates wether prices are available or not
        /// </summary>
        public bool TotalPriceAvailable
        {
            get { return _totalPriceAvailable; }
            private set
            {
                if (value.Equals(_totalPriceAvailable))
                {
                    return;
                }

                _totalPriceAvailable = value;
                RaisePropertyChanged(() => TotalPriceAvailable);
            }
        }

        private void OnPricesUpdated(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            SetTotalPrice();
        }

        /// <summary>
        /// Resets the object
        /// </summary>
        public override void Reset()
        {
            foreach (var priceViewModel in Articles)
            {
                // Unsubscribing before the reset stops updates during teardown from recalculating
                // the total.
                priceViewModel.PropertyChanged -= OnPricesUpdated;
                priceViewModel.Reset();
            }

            base.Reset();
        }

        /// <summary>
        /// Sets the total price
        /// </summary>
        private void SetTotalPrice()
        {
            // A single article without a price hides the whole total instead of showing a partial
            // sum.
            var anyNoPrice = Articles.Any(article => !article.PriceAvailable);

            var usedCurrencies = Articles.GroupBy(article => article.Currency).ToList();

            // No articles, or prices in two or more currencies, leave no single total; for example
            // 10 EUR plus 5 USD shows nothing.
            var breakDown = !usedCurrencies.Any() || usedCurrencies.Count > 1;

            if (anyNoPrice || breakDown)
            {
                TotalPrice = string.Empty;
                TotalPriceAvailable = false;
            }
            else
            {
                // Safe to take First here because exactly one currency group exists.
                TotalPrice = Cyravex.Base.SelectionTool.Globalization.CurrencyHelper.GetDisplayedPrize(
                    usedCurrencies.First().Key,
                    Articles.Sum(article => article.Price),
                    false,
                    false);
                TotalPriceAvailable = true;
            }
        }
    }
}
