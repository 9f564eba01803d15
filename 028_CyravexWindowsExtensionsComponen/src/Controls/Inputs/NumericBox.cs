/*
 * Wraps the ComponentOne numeric box with a decimal-places setting, a dock position for the
 * up/down area, and tracking of the current culture. The constructor looks up an
 * ITextProvider<string> through the service locator. If one is found, its TextChanged event drives
 * OnCultureChanged, which is also called immediately with the current culture, and OnUnloaded
 * removes that subscription. Setting DecimalPlaces rewrites Format by keeping its first letter and
 * appending the count. OnStyleChanged copies a Validation.ErrorTemplate setter out of a new style
 * onto the control itself.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using C1.WPF;
using Cyravex.ServiceLocation;
using Cyravex.Text;

#pragma warning disable 649

namespace Cyravex.Windows.Extensions.ComponentOne.Controls.Inputs
{
    /// <summary>
    /// Custom implementation of the C1 numeric box, which can be changed in terms of the decimal places within the
    /// <see cref="NumericBox"/> numeric box.
    /// </summary>
    public partial class NumericBox
    {
        #region Constructors

        public NumericBox()
        {
            InitializeComponent();

            Unloaded += OnUnloaded;
            try
            {
                // Any failure of the lookup or subscription is swallowed, so a box without a
                // configured locator is still built and keeps its default Language.
                _textProvider = ServiceLocator.Current.TryGetInstance<ITextProvider<string>>();
                if (_textProvider == null)
                {
                    return;
                }

                // The subscription is made only here, once per instance; OnUnloaded removes it.
                _textProvider.TextChanged += OnCultureChanged;
                OnCultureChanged(_textProvider.CurrentCulture);
            }
            catch (Exception)
            {
            }
        }

        #endregion Constructors

        #region Class constants

        /// <summary>
        /// AffectsMeasure makes a change of this value trigger a new layout measure; the default is
        /// Dock.Right.
        /// </summary>
        public static readonly DependencyProperty UpDownAreaDockProperty = DependencyProperty.Register("UpDownAreaDock", typeof(Dock), typeof(NumericBox), new FrameworkPropertyMetadata(Dock.Right, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Identifies the <see cref="NumericBox.DecimalPlaces"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericBox), new PropertyMetadata(-1, OnDecimalPlacesPropertyChanged));

        #endregion Class constants

        #region Instance fields

        private readonly ITextProvider<string> _textProvider;

        #endregion Instance fields

        #region Instance methods

        private void OnCultureChanged(CultureInfo newCultureInfo)
        {
            if (newCultureInfo == null)
            {
                return;
            }

            // Only the two-letter language reaches Language, for example "de" from "de-CH", so the
            // region part of the culture is not passed on.
            Language = XmlLanguage.GetLanguage(newCultureInfo.TwoLetterISOLanguageName);
        }

        private static void OnDecimalPlacesPropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var numericBox = depObject as NumericBox;
            if (numericBox == null)
            {
                return;
            }

            if (args.NewValue == null)
            {
                return;
            }

            int newValue;
            if (!int.TryParse(args.NewValue.ToString(), out newValue))
            {
                return;
            }

            // Negative counts, including an explicit -1, are clamped to 0; the default value
            // itself never runs this callback.
            if (newValue < 0)
            {
                newValue = 0;
            }

            // Keeps the format letter and replaces the digits: Format "C2" with DecimalPlaces 4
            // gives "C4", and an empty Format starts from "N", giving "N4".
            var format = !string.IsNullOrEmpty(numericBox.Format) ? numericBox.Format.Substring(0, 1) : "N";
            var newFormat = string.Format("{0}{1}", format, newValue);

            numericBox.Format = newFormat;
        }

        protected override void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            base.OnStyleChanged(oldStyle, newStyle);

            if (newStyle == null)
            {
                return;
            }

            // Only setters declared directly on the new style are searched, not those of a BasedOn
            // style or of triggers.
            var errorTemplateStyling = newStyle.Setters.OfType<Setter>().ToList().FirstOrDefault(setter => setter.Property == Validation.ErrorTemplateProperty);
            if (errorTemplateStyling != null)
            {
                // Setting the template as a local value makes it take precedence over values that
                // styles supply.
                Validation.SetErrorTemplate(this, (ControlTemplate)errorTemplateStyling.Value);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_textProvider == null)
            {
                return;
            }

            // Unsubscribing stops the text provider's event from keeping a reference to this box.
            _textProvider.TextChanged -= OnCultureChanged;
        }

        #endregion Instance methods

        #region Instance properties

        /// <summary>
        /// Gets or sets the number of decimal places.
        /// </summary>
        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        public Dock UpDownAreaDock
        {
            get { return (Dock)GetValue(UpDownAreaDockProperty); }
            set { SetValue(UpDownAreaDockProperty, value); }
        }

        #endregion Instance properties
    }
}
