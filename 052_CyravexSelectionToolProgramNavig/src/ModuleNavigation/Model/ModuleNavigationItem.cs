/*
 * Localized label for one navigation entry. It keeps a text id and exposes the matching provider
 * text through the Text dependency property, so bindings get change notifications. Text is
 * refreshed when TextId is assigned and again on every provider TextChanged event, which the
 * constructor subscribes to.
 */
using Cyravex.ServiceLocation;
using Cyravex.Text;
using System.Diagnostics;
using System.Windows;

namespace Cyravex.SelectionTool.Program.Navigation.ModuleNavigation.Model
{
    /// <summary>
    /// Single new group of the ribbon menu
    /// </summary>
    [DebuggerDisplay("Text={Text}")]
    internal class ModuleNavigationItem : DependencyObject
    {
        #region Private properties

        public const string PropertyNameText = "Text";
        /// <summary>
        /// The default is the empty string, so Text stays empty until TextId is first assigned or
        /// the provider raises TextChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(PropertyNameText, typeof(string), typeof(ModuleNavigationItem), new FrameworkPropertyMetadata(string.Empty));
        private readonly ITextProvider<string> _textProvider;

        private string _textId;

        #endregion

        #region Public properties

        public ModuleNavigationItem()
        {
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            // Construction fails at once with a ServiceLocatorException instead of keeping a null
            // provider for later lookups.
            if (_textProvider == null)
            {
                throw new ServiceLocatorException("text provider not registered");
            }
            _textProvider.TextChanged += OnTextChanged;
        }

        /// <summary>Gets or sets the name of the module.</summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Handles the TextChanged event of the text provider.
        /// </summary>
        private void OnTextChanged(System.Globalization.CultureInfo newCultureInfo)
        {
            // Uses whatever TextId is set at that moment, so every entry reloads its own text on
            // each language change.
            Text = _textProvider.GetText(TextId);
        }

        /// <summary>Gets or sets the localized text.</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string TextId
        {
            get
            {
                return _textId;
            }
            set
            {
                _textId = value;
                // The field is stored first because the lookup reads the id back through the
                // getter.
                Text = _textProvider.GetText(TextId);
            }
        }

        #endregion
    }
}
