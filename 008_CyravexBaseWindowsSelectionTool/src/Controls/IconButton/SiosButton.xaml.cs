/*
 * A user control that, when its inner SiosIconButton is clicked, asks the commercial service to
 * open a support search for SiosObjectId in the current culture. Loaded is never removed, and each
 * load attaches the Click and Unloaded handlers; Unloaded detaches both, so clicks are handled
 * only while the control is loaded. Both services are resolved from the service locator at click
 * time, not at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Windows.SelectionTool.Controls.IconButton
{
    /// <summary>
    /// Interaction logic for SiosButton.xaml
    /// </summary>
    public partial class SiosButton : UserControl
    {
        public SiosButton()
        {
            InitializeComponent();
            Unloaded += OnSiosButtonUnloaded;
            Loaded += OnSiosButtonLoaded;
        }

        /// <summary>
        /// Removing each handler before adding it means repeated loads, and the Unloaded handler
        /// already added by the constructor, never lead to double subscriptions.
        /// </summary>
        private void OnSiosButtonLoaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnSiosButtonUnloaded;
            Unloaded += OnSiosButtonUnloaded;
            SiosIconButton.Click -= OnIconButtonClick;
            SiosIconButton.Click += OnIconButtonClick;
        }

        public static readonly DependencyProperty SiosObjectIdProperty = DependencyProperty.RegisterAttached("SiosObjectId",
     typeof(string), typeof(SiosButton), new PropertyMetadata(string.Empty));

        /// <summary>
        /// SiosTextId is only stored here and no code in this class reads it. Its default is
        /// "Button.SIOS".
        /// </summary>
        public static readonly DependencyProperty SiosTextIdProperty = DependencyProperty.RegisterAttached("SiosTextId",
typeof(string), typeof(SiosButton), new PropertyMetadata("Button.SIOS"));

        public string SiosObjectId
        {
            get { return (string)GetValue(SiosObjectIdProperty); }
            set { SetValue(SiosObjectIdProperty, value); }
        }

        public string SiosTextId
        {
            get { return (string)GetValue(SiosTextIdProperty); }
            set { SetValue(SiosTextIdProperty, value); }
        }

        /// <summary>
        /// Fails with System.Exception if a service is missing or if SiosObjectId is null or empty,
        /// which is its default. Otherwise it opens the search and marks the click handled so it
        /// does not bubble further.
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

            if (string.IsNullOrEmpty(SiosObjectId))
            {
                throw new System.Exception(string.Format("property '{0}' is null or empty", nameof(SiosObjectId)));
            }

            commercialService.OpenSupportSearchUrl(SiosObjectId, localeAppComponent.CurrentCulture);
            e.Handled = true;
        }

        private void OnSiosButtonUnloaded(object sender, RoutedEventArgs e)
        {
            // If the sender is not a SiosButton, the method returns without detaching anything.
            var button = sender as SiosButton;
            if (button == null)
            {
                return;
            }
            // Detaches both handlers. They are attached again when the button is loaded.
            button.Unloaded -= OnSiosButtonUnloaded;
            SiosIconButton.Click -= OnIconButtonClick;
        }
    }
}
