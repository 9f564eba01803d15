using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  /// <summary>
  ///   Dieser Converter ist für den Textblock der für die Ausgabe des Winkels in dem Button "Winkelscheibe" an einem
  ///   Geräteeigenschaftsdialog gedacht.
  ///   Wenn der Wert negativ ist, soll 180 Grad für die Drehung der Winkelscheibe
  ///   verwendet werden. Ist der Wert positiv kann 0 Grad als Drehung der Scheibe verwendet werden.
  /// </summary>
  public class SwitchRotateAngle : IValueConverter
  {
    #region methods

    /// <summary>
    /// Only a negative double gives 180, for example -30.0 gives 180. An int or any other type is
    /// read as 0, so it always gives 0.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      double zahl = 0;
      if (value is double)
      {
        zahl = (double) value;
      }

      if (zahl < 0)
      {
        return 180;
      }

      return 0;
    }

    /// <summary>
    /// One-way converter; binding back throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #endregion methods
  }
}
