/*
 * WPF text block whose Text comes from the shared string text provider, looked up by the TextId
 * dependency property. The lookup runs again whenever TextId changes and whenever the provider
 * raises TextChanged, so the text follows the current language. The constructor subscribes to the
 * provider, and the subscription is dropped when the control raises Unloaded.
 */
using Cyravex.ServiceLocation;
using Cyravex.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.Controls
{
    internal class LocalizedTextBlock : TextBlock
    {
        #region public properties

        /// <summary>
        /// The default is null. OnTextIdChanged runs on every value change, including values set
        /// from XAML or a binding.
        /// </summary>
        public static readonly DependencyProperty TextIdProperty = DependencyProperty.Register("TextId", typeof(string),
            typeof(LocalizedTextBlock), new PropertyMetadata(null, OnTextIdChanged));

        private readonly ITextProvider<string> _textProvider;

        #endregion

        #region constructor

        public LocalizedTextBlock()
        {
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();

            _textProvider.TextChanged += OnLanguageChanged;
            Unloaded += Unsuscribe;
        }

        #endregion

        /// <summary>
        /// Gets or sets the text id.
        /// </summary>
        /// <value>The text id.</value>
        public string TextId
        {
            get { return (string)GetValue(TextIdProperty); }
            set { SetValue(TextIdProperty, value); }
        }

        /// <summary>
        /// Called when [language changed].
        /// </summary>
        /// <param name="culture">The new culture.</param>
        private void OnLanguageChanged(CultureInfo culture)
        {
            UpdateText();
        }

        /// <summary>
        /// A static callback is required by the dependency property system, so it casts the sender
        /// back to the control and reuses UpdateText.
        /// </summary>
        private static void OnTextIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LocalizedTextBlock)d).UpdateText();
        }

        /// <summary>
        /// Unsuscribes from events.
        /// </summary>
        private void Unsuscribe(object sender, RoutedEventArgs e)
        {
            _textProvider.TextChanged -= OnLanguageChanged;
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public void UpdateText()
        {
            // TextId is read at call time, so a language change before TextId is set passes null
            // to GetText.
            Text = _textProvider.GetText(TextId);
        }
    }
}
