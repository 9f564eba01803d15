/*
 * Turns a bound value into display text from the located ITextProvider<string>, choosing the text
 * key by the converter parameter. "Enum" builds a TypeName_Member key through
 * GetApplicationEnumText, while "Prefix", "Description" and "Header" put the value into a fixed
 * key pattern. Any other parameter looks the value up as a string key. In the designer it returns
 * null, and a null value or a missing provider gives an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Cyravex.Annotations;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Markup.EnumerationExtension;

namespace Cyravex.Base.UiResources.Modern.Converters
{
    public class ProgramTextConverter : IValueConverter
    {
        public object Convert([CanBeNull]object value, [CanBeNull]Type targetType, [CanBeNull]object parameter, [CanBeNull]CultureInfo culture)
        {
            // The designer check comes first, so no service locator lookup happens at design time.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return null;
            }

            if (value == null)
            {
                return string.Empty;
            }

            ITextProvider<string> textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();

            if (textProvider == null)
            {
                return string.Empty;
            }

            // A null parameter becomes an empty string, which matches no case and falls through to
            // the plain string lookup below.
            switch (parameter != null ? parameter.ToString() : string.Empty)
            {
                case "Enum":
                {
                    return this.GetApplicationEnumText(value, textProvider);
                }

                case "Prefix":
                {
                    // The value's ToString fills the placeholder, so a value Step1 gives the key
                    // "ConfigurationWizard.Ipc.Step1".
                    string textKey = string.Format("ConfigurationWizard.Ipc.{0}", value);
                    return textProvider.GetText(textKey);
                }

                case "Description":
                {
                    string textKey = string.Format("{0}.Description", value);
                    return textProvider.GetText(textKey);
                }

                case "Header":
                {
                    string textKey = string.Format("{0}.Header", value);
                    return textProvider.GetText(textKey);
                }
            }

            // An empty string returns empty text without asking the provider.
            if (value is string && string.IsNullOrEmpty((string)value))
                return string.Empty;

            // The as cast passes a non-string value to GetText as null.
            return textProvider.GetText(value as string);
        }

        /// <summary>
        /// Conversion works one way only, so a binding that writes back to its source throws here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Convert has already checked both arguments, so these throws only guard against null
        /// arguments at this point.
        /// </summary>
        private string GetApplicationEnumText([CanBeNull]object value, [CanBeNull]ITextProvider<string> textProvider)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (textProvider == null)
            {
                throw new ArgumentNullException("textProvider");
            }

            string enumKey;

            if (value is Enum)
            {
                // An enum gives TypeName_Member, for example "Color_Red", and so does an
                // EnumerationMember for the enum value it wraps.
                enumKey = value.GetType().Name + "_" + value;
            }
            else if (value is EnumerationMember)
            {
                enumKey = ((EnumerationMember)value).Value.GetType().Name + "_" + ((EnumerationMember)value).Value;
            }
            else
            {
                // Any other value, such as a plain string, is used as its own key.
                enumKey = value.ToString();
            }

            return textProvider.GetText(enumKey);
        }
    }
}
