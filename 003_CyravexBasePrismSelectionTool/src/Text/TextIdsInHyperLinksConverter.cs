using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Text;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Text
{
  /// <summary>
  ///   Converter um die TextIds der im Control angezeigten HyperLinks zu übersetzen
  /// </summary>
  public class TextIdsInHyperLinksConverter : IValueConverter
  {
    /// <summary>
    ///   Übersetzt Schlüssel der Textdatenbank in die entsprechenden Texte
    /// </summary>
    /// <param name="value">Schlüssel</param>
    /// <param name="targetType">nicht verwendet</param>
    /// <param name="parameter">nicht verwendet</param>
    /// <param name="culture">nicht verwendet</param>
    public object Convert (Object value, Type targetType, Object parameter, CultureInfo culture)
    {
      // Returns an empty sequence for null so that the bound list shows no links rather than
      // failing.
      if (value == null)
        return Enumerable.Empty<Tuple<string, string>>();

      var textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
      if (textAppComponent == null)
        return Enumerable.Empty<Tuple<string, string>>();

      // The cast throws if the bound value is not a sequence of string pairs.
      var returnedCollection = (IEnumerable<Tuple<string, string>>) value;
      List<Tuple<string, string>> collectionToReturn = new List<Tuple<string, string>>();
      // Both the link text and the link target of each pair are looked up as text keys, keeping
      // the order of the input.
      foreach (var tuple in returnedCollection)
        collectionToReturn.Add(new Tuple<string, string>(textAppComponent.GetText(tuple.Item1), textAppComponent.GetText(tuple.Item2)));
      return collectionToReturn;
    }

    /// <summary>
    ///   Wird nicht implementiert
    /// </summary>
    public object ConvertBack (Object value, Type targetType, Object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
