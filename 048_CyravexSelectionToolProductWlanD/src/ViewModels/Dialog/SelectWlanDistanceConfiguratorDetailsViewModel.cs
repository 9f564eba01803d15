using System.Linq.Expressions;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Dialog
{
    /// <summary>
    /// ViewModel für die Details Seite der Komponente "Wlan Distanz Konfigurator"; 
    /// </summary>
    public class SelectWlanDistanceConfiguratorDetailsViewModel
        : ViewModelBase
    {
        /// <summary>
        /// Key passed to GetDeviceFamily, so the family name is the same for every article and does
        /// not depend on Mlfb.
        /// </summary>
        private const string DeviceTypeId = "IWLAN_DistanceCalculator";
        private ILocaleAppComponent _localeAppComponent;
        private string _mlfb;
        private readonly IProductService _productService;

        /// <summary>
        /// Standard-Konstruktor; 
        /// </summary>
        public SelectWlanDistanceConfiguratorDetailsViewModel(string articleDescriptionText, IProductService productService)
        {
            ArticleDescriptionText = articleDescriptionText;
            _productService = productService;
        }

        #region ViewModel Properties

        /// <summary>
        /// Text aus dem "Mitteilungsbereich" für die Artikelbeschreibung
        /// </summary>
        public string ArticleDescriptionText { get; set; }

        /// <summary>
        /// Empfänger-Familienbezeichnung aus S2 für detaillierte Artikelansicht;
        /// </summary>
        public string DeviceFamilyName { get { return _productService.GetDeviceFamily(DeviceTypeId).Name; } }

        /// <summary>
        /// Der Name (Bestellnummer) des ausgewählten Empfängers (Wlan-Mobility)
        /// </summary>
        public string DeviceName
        {
            get
            {
                // With no article chosen, return null rather than asking the service for an empty
                // order number.
                if (string.IsNullOrEmpty(Mlfb))
                {
                    return null;
                }

                return _productService.GetArticleText(Mlfb, LocaleAppComponent.CurrentCulture);
            }
        }

        /// <summary>
        /// IdentifiableDescription aus dem ausgewählten (Mlfb) Empfänger;
        /// </summary>
        public string IdentifiableDescription
        {
            get
            {
                if (string.IsNullOrEmpty(Mlfb))
                {
                    if (string.IsNullOrEmpty(DeviceName))
                    {
                        return null;
                    }

                    var description = _productService.GetDescription(DeviceName, LocaleAppComponent.CurrentCulture);
                    return description;
                }

                // The description is looked up by order number in the current UI culture.
                return _productService.GetDescription(Mlfb, LocaleAppComponent.CurrentCulture);
            }
        }

        private ILocaleAppComponent LocaleAppComponent
        {
            get
            {
                // The locale component is resolved through the service locator on first use and
                // then cached.
                return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());
            }
        }


        /// <summary>
        /// Bestellnummer (mlfb) des zur Anzeige ausgewählten Empfänger (Wlan-Mobility)
        /// </summary>
        public string Mlfb
        {
            get { return _mlfb; }
            set
            {
                // An unchanged value returns early, so no change notifications fire.
                if (_mlfb == value)
                {
                    return;
                }
                
                _mlfb = value;
                // DeviceFamilyName, DeviceName, IdentifiableDescription and SelectedIdentifiable
                // are all read through Mlfb, so each is notified to make bindings read it again.
                RaisePropertyChanged(() => Mlfb);
                RaisePropertyChanged(() => DeviceFamilyName);
                RaisePropertyChanged(() => DeviceName);
                RaisePropertyChanged(() => IdentifiableDescription);
                RaisePropertyChanged(() => SelectedIdentifiable);

            }
        }

        /// <summary>
        /// Bestellnummer (mlfb) des zur Anzeige ausgewählten Empfänger (Wlan-Mobility)
        /// </summary>
        public string SelectedIdentifiable
        {
            get
            {
                // An empty order number is turned into null, so bound consumers only see null or a
                // real order number.
                return string.IsNullOrEmpty(Mlfb) ? null : Mlfb;
            }
        }

        #endregion // ViewModel Properties

        #region ViewModel methods

        /// <summary>
        /// Die allgemeine Freigabe aller Ressourcen; 
        /// </summary>
        public override void Dispose()
        {
            // Releasing resources here only means clearing the selection through Reset.
            Reset();
        }

        /// <summary>
        /// Die Daten auf den ursprünglichen Stand zurücksetzen; 
        /// </summary>
        public override void Reset()
        {
            // Setting null raises the change notifications for all dependent properties, but only
            // if an article was set before.
            Mlfb = null;
        }

        #endregion
    }
}
