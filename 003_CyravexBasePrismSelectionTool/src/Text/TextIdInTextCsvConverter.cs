using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Text;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Text
{
  /// <summary>
  ///   Converter um einen String an den entsprechenden CSV-Text zu übersetzen
  /// </summary>
  public class TextIdInTextCsvConverter : IValueConverter
  {
    private string GetApplicationEnumText(object value, ITextAppComponent textAppComponent)
    {
      if (value == null)
        throw new ArgumentNullException("value");

      if (textAppComponent == null)
        throw new ArgumentNullException("textAppComponent");

      // Enum values and enumeration members both become "TypeName_Value" keys; for
      // an enum Color with value Red the key is "Color_Red".
      string enumText;
      if (value is Enum)
        enumText = value.GetType().Name + "_" + value;
      else if (value is Cyravex.Windows.Markup.EnumerationExtension.EnumerationMember)
        enumText = ((Cyravex.Windows.Markup.EnumerationExtension.EnumerationMember) value).Value.GetType().Name + "_" + ((Cyravex.Windows.Markup.EnumerationExtension.EnumerationMember) value).Value;
      else
        enumText = value.ToString();

      return textAppComponent.GetText(enumText);
    }

    private static string GetConfiguratorPrefix()
    {
      return "ConfigurationWizard.Ipc.";
    }

    /// <summary>
    ///   Übersetzt einen Schlüssel der Textdatenbank in den entsprechenden Text
    /// </summary>
    /// <param name="value">Schlüssel</param>
    /// <param name="targetType">nicht verwendet</param>
    /// <param name="parameter">Zusätzlicher Parameter. Optional</param>
    /// <param name="culture">nicht verwendet</param>
    public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
      if (value == null)
        return String.Empty;

      // If no text component is registered, an empty text is shown instead of failing.
      var textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
      if (textAppComponent == null)
        return String.Empty;

      // A null parameter falls through to the default case, so the value is looked up as a plain
      // text key.
      switch (parameter?.ToString() ?? String.Empty)
      {
        case "Enum":
          return GetApplicationEnumText(value, textAppComponent);

        case "Prefix":
          // The value is appended to the fixed prefix, so "Speed" becomes the key
          // "ConfigurationWizard.Ipc.Speed".
          var textKey = GetConfiguratorPrefix() + value;
          return textAppComponent.GetText(textKey);

        default:
          // An empty string yields an empty text without a lookup.
          if (value is String && String.IsNullOrEmpty((String) value))
            return String.Empty;
          break;
      }

      // A value that is not a string is passed to the lookup as null.
      return textAppComponent.GetText(value as string);
    }

    /// <summary>
    ///   Wird nicht implementiert
    /// </summary>
    public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
