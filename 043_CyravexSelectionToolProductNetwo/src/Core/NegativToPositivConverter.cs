using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  /// <summary>
  ///   Dieser Converter ist für den Textblock der für die Ausgabe des Winkels in dem Button "Winkelscheibe" an einem
  ///   Geräteeigenschaftsdialog gedacht.
  ///   Es soll keine negative Zahl angezeigt werden.
  /// </summary>
  public class NegativToPositivConverter : IValueConverter
  {
    #region methods

    /// <summary>
    /// Shows the magnitude of an angle: negative int or double values are negated, for example -45
    /// becomes 45; any other value passes through unchanged.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is int && (int) value < 0)
      {
        // int.MinValue has no positive counterpart and stays negative after negation.
        return (int) value*-1;
      }

      if (value is double && (double) value < 0)
      {
        return (double) value*-1;
      }
      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion methods
  }
}
