using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.Text
{
  /// <summary>
  ///   Converter um den Text in einer DataRow umzuwandeln
  /// </summary>
  public class TextInDataRowConverter : IValueConverter
  {
    /// <summary>
    ///   Übersetzt Schlüssel der Textdatenbank in die entsprechenden Texte
    /// </summary>
    /// <param name="value">Schlüssel</param>
    /// <param name="targetType">nicht verwendet</param>
    /// <param name="parameter">nicht verwendet</param>
    /// <param name="culture">nicht verwendet</param>
    public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
    {
      var keyData = value as DataRowView;
      if (keyData == null)
        return null;

      var dataRow = keyData.Row.ItemArray;
      // Rows without columns show nothing.
      if (!dataRow.Any())
        return null;

      var firstRowRow = dataRow.FirstOrDefault();
      if (firstRowRow == null)
        return null;

      // The first cell must hold a KeyValuePair of strings, or the cast throws; only its key is
      // translated.
      var text = new TextIdInTextCsvConverter().Convert(((KeyValuePair<string, string>) firstRowRow).Key, targetType, parameter, culture) as string;
      // When the key has no text, the raw first cell is shown instead.
      if (string.IsNullOrEmpty(text))
        return firstRowRow;
      return text;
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
