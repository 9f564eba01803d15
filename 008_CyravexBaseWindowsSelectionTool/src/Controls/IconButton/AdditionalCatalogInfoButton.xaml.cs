/*
 * A user control that opens additional catalog info for its Url when its inner
 * AdditionalcatalogInfoButton is clicked. The constructor subscribes Loaded and Unloaded. Each
 * load re-attaches the Click and Unloaded handlers, and unloading removes them, so clicks are
 * handled only while the control is loaded. A click resolves the commercial and locale services
 * and passes the Url with the current culture to the commercial service.
 */
using System.Windows;
using System.Windows.Controls;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Windows.SelectionTool.Controls.IconButton
{
    /// <summary>
    /// Interaction logic for AdditionalCatalogInfoButton.xaml
    /// </summary>
    public partial class AdditionalCatalogInfoButton : UserControl
    {
        public AdditionalCatalogInfoButton()
        {
            InitializeComponent();
            Unloaded += OnButtonUnloaded;
            Loaded += OnButtonLoaded;
        }

        /// <summary>
        /// Each handler is removed before it is added, so the Unloaded handler added in the
        /// constructor and repeated loads never cause a double subscription.
        /// </summary>
        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnButtonUnloaded;
            Unloaded += OnButtonUnloaded;
            AdditionalcatalogInfoButton.Click -= OnIconButtonClick;
            AdditionalcatalogInfoButton.Click += OnIconButtonClick;
        }

        /// <summary>
        /// This is registered as attached under the name "Url" but is read through the instance
        /// property below. Its empty default makes a click throw until a Url is set.
        /// </summary>
        public static readonly DependencyProperty AdditionalInfoDependencyProperty =
            DependencyProperty.RegisterAttached("Url",
                typeof(string), typeof(AdditionalCatalogInfoButton), new PropertyMetadata(string.Empty));

        public string Url
        {
            get { return (string)GetValue(AdditionalInfoDependencyProperty); }
            set { SetValue(AdditionalInfoDependencyProperty, value); }
        }

        /// <summary>
        /// Detaches both handlers. They are attached again when the button is loaded again.
        /// </summary>
        private void OnButtonUnloaded(object sender, RoutedEventArgs e)
        {
            var button = sender as AdditionalCatalogInfoButton;
            if (button == null)
            {
                return;
            }
            button.Unloaded -= OnButtonUnloaded;
            AdditionalcatalogInfoButton.Click -= OnIconButtonClick;
        }

        /// <summary>
        /// Throws System.Exception, before anything is opened, if either service cannot be resolved
        /// or Url is null or empty. On success the event is marked handled so it stops bubbling.
        /// </summary>
        private void OnIconButtonClick(object sender, RoutedEventArgs e)
        {
            var commercialService = ServiceLocator.Current.TryGetInstance<ICommercialService>();
            if (commercialService == null)
            {
                throw new System.Exception(string.Format("Could not load instance of {0}", nameof(ICommercialService)));
            }

            var localeAppComponent = ServiceLocator.Current.TryGetInstance<Base.Locale.ILocaleAppComponent>();
            if (localeAppComponent == null)
            {
                throw new System.Exception(string.Format("Could not load instance of {0}",
                    nameof(Base.Locale.ILocaleAppComponent)));
            }

            if (string.IsNullOrEmpty(Url))
            {
                throw new System.Exception(string.Format("property '{0}' is null or empty", nameof(Url)));
            }

            commercialService.OpenAdditionalInfoUrl(Url, localeAppComponent.CurrentCulture);
            e.Handled = true;
        }
    }
}
