using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
    /// <summary>
    /// ViewModel for displaying of the selected object information in the details page.
    /// </summary>
    public class DirectDeviceSelectorDetailsViewModel : ViewModelBase
    {
        private string _articleMlfb;
        private string _articlePrice;
        /// <summary>
        /// Shared model; this view model subscribes in the constructor and unsubscribes in Reset,
        /// so the model must outlive it or Reset must run first.
        /// </summary>
        private DirectDeviceSelectorModel _directDeviceSelectorModel;

        /// <summary>
        /// Creates a new instance of <see cref="DirectDeviceSelectorDetailsViewModel"/>.
        /// </summary>
        /// <param name="directDeviceSelectorModel">Instance of the model, that holds the necessary data for control.</param>
        public DirectDeviceSelectorDetailsViewModel(DirectDeviceSelectorModel directDeviceSelectorModel)
        {
            _directDeviceSelectorModel = directDeviceSelectorModel;

            _directDeviceSelectorModel.PropertyChanged += OnDirectDeviceSelectorModelPropertyChanged;
        }

        /// <summary>
        /// Returns the MLFB of the selected article.
        /// </summary>
        public string ArticleMlfb
        {
            get { return _articleMlfb; }
        }

        /// <summary>
        /// Returns the calculated price of the selected article.
        /// </summary>
        public string ArticlePrice
        {
            get { return _articlePrice; }
        }

        /// <summary>
        /// Returns the name of the selected device family.
        /// </summary>
        public string DeviceFamilyName
        {
            get { return _directDeviceSelectorModel.CurrentDeviceFamily != null ? _directDeviceSelectorModel.CurrentDeviceFamily.Name : null; }
        }

        /// <summary>
        /// Returns the currently selected device name.
        /// </summary>
        public string DeviceName
        {
            get { return _directDeviceSelectorModel.CurrentDeviceTypeId; }
        }

        /// <summary>
        /// Returns the description of the currently selected item in the tree or the selected override.
        /// </summary>
        public string IdentifiableDescription 
        {
            get
            {
                // An article selection takes precedence over the device type; with neither set the
                // description is null and no lookup is made.
                return string.IsNullOrEmpty(ArticleMlfb) 
                    ? (string.IsNullOrEmpty(DeviceName) ? null : GetDescriptionText(DeviceName))
                    : GetDescriptionText(ArticleMlfb);
            }
        }

        /// <summary>
        /// Returns the currently selected item, or the selected override.
        /// </summary>
        public string SelectedIdentifiable
        {
            get { return string.IsNullOrEmpty(ArticleMlfb) ? DeviceName : ArticleMlfb; }
        }

        /// <summary>
        /// Flag, if the price should actually be shown.
        /// </summary>
        public bool ShowPrice
        {
            get { return !string.IsNullOrEmpty(ArticleMlfb) && _directDeviceSelectorModel.CommercialService.IsMember(); }
        }

        /// <summary>
        /// Releases used resources.
        /// </summary>
        public override void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Returns the description of the given type, constraint by the connected culture.
        /// </summary>
        /// <param name="id">Device type or article id.</param>
        private string GetDescriptionText(string id)
        {
            var description = _directDeviceSelectorModel.ProductService
                .GetDescription(id, _directDeviceSelectorModel.LocaleAppComponent.CurrentCulture, "DescriptionSpecific");
            // The specific description is used only when it is non-empty and differs from the id
            // itself, since a lookup that finds nothing may echo the id back; otherwise the
            // general description is read.
            return !string.IsNullOrEmpty(description) && id != description ? 
                description : _directDeviceSelectorModel.ProductService.GetDescription(id, _directDeviceSelectorModel.LocaleAppComponent.CurrentCulture);
        }

        /// <summary>
        /// Called when the commercial information data has been returned. Build the price.
        /// </summary>
        /// <param name="commercialData">Commercial data, or null, if failed.</param>
        private void OnCommercialDataCallback(CommercialData commercialData)
        {
            // A null result means the price request failed, so the cleared price stays empty.
            if (commercialData == null)
            {
                return;
            }

            // Answers arrive asynchronously; a reply for an article that is no longer selected is
            // dropped so a stale price never shows for the new selection.
            if (ArticleMlfb != commercialData.Mlfb)
            {
                return;
            }

            // The price is taken for a quantity of one.
            _articlePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));
            RaisePropertyChanged(() => ArticlePrice);
        }

        /// <summary>
        /// Called when a property in the model has changed.
        /// </summary>
        /// <param name="sender">Notification sender.</param>
        /// <param name="e">Notification arguments.</param>
        private void OnDirectDeviceSelectorModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case DirectDeviceSelectorModel.CurrentDeviceFamilyChanged:
                case DirectDeviceSelectorModel.CurrentDeviceTypeIdChanged:
                case DirectDeviceSelectorModel.SelectedIdentifiableChanged:
                    // All three notifications can change the article, the device name and the
                    // description together, so everything is recomputed rather than only the named
                    // property.
                    RefreshAllProperties();
                    return;
            }
        }

        /// <summary>
        /// Refreshes all data.
        /// </summary>
        private void RefreshAllProperties()
        {
            // The MLFB is copied before ShowPrice is read below, because ShowPrice depends on it.
            _articleMlfb = _directDeviceSelectorModel.SelectedArticleMlfb;

            // The old price is cleared first so the previous article's price is not shown while
            // the new request is pending or when no price applies.
            _articlePrice = null;
            RaisePropertyChanged(() => ArticlePrice);

            var mlfb = ArticleMlfb;
            if (ShowPrice && !string.IsNullOrEmpty(mlfb))
            {
                // The price is requested only for members with an article selected;
                // OnCommercialDataCallback fills it in later.
                _directDeviceSelectorModel.CommercialService.GetCommercialDataAsync(mlfb, OnCommercialDataCallback);
            }

            RaisePropertyChanged(() => DeviceFamilyName);
            RaisePropertyChanged(() => DeviceName);
            RaisePropertyChanged(() => ArticleMlfb);
            RaisePropertyChanged(() => IdentifiableDescription);
            RaisePropertyChanged(() => ShowPrice);
            RaisePropertyChanged(() => SelectedIdentifiable);
        }

        /// <summary>
        /// Sets the instance to it's initial state.
        /// </summary>
        public override void Reset()
        {
            if (_directDeviceSelectorModel != null)
            {
                _directDeviceSelectorModel.PropertyChanged -= OnDirectDeviceSelectorModelPropertyChanged;
            }

            // Nulling the model makes a second Reset or Dispose a no-op, but any later property
            // read will fail.
            _directDeviceSelectorModel = null;
        }
    }
}
