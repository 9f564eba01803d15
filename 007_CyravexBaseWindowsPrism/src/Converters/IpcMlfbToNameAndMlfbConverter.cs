/*
 * Builds the display text for an article from its localized article text, keeping the first line
 * plus only those lines from the third on that differ from the texts of the given feature
 * articles. Convert checks the two bound values, then GetDifferentText fetches texts through
 * GetTexts and compares them line by line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Base.Locale;
using System.Windows.Data;

namespace Cyravex.Base.Windows.Prism.Converters
{
   public class IpcMlfbToNameAndMlfbConverter : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         if (values == null)
         {
            return string.Empty;;
         }

         // Both bindings must be present: index 0 is the current article, index 1 the feature
         // article list.
         if (values.Length != 2)
         {
            return string.Empty;
         }

         var ipcArticle = values[0] as string;
         if (string.IsNullOrEmpty(ipcArticle))
         {
            return string.Empty;
         }
         var features = values[1] as IList<string>;
         if (features == null || !features.Any())
         {
            return string.Empty;
         }
         return GetDifferentText(features, ipcArticle);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }

      private static string GetDifferentText(IEnumerable<string> mlfbs, string currentMlfb)
      {
         var currentTexts = GetTexts(currentMlfb);
         // With two lines or fewer, the lines are joined with no separator and nothing is
         // compared.
         if (currentTexts.Count <= 2)
         {
            return currentTexts.Aggregate(string.Empty, (current, currentText) => current + currentText);
         }

         // Only texts with more than two lines take part in the comparison.
         var allTexts = mlfbs.Select(GetTexts).Where(texts => texts.Count > 2).ToList();

         // The second line (index 1) never appears in this result.
         return currentTexts[0] + GetDifferentText(allTexts, currentTexts);
      }

      private static string GetDifferentText(List<List<string>> allTexts, List<string> currentTexts)
      {
         var result = string.Empty;
         for (var i = 2; i < currentTexts.Count; i++)
         {
            // A line is kept unless every compared text has the same line at that index. If
            // allTexts is empty, All is true, so nothing is kept. Example: current [A,B,C,D] where
            // every other text shares C but not D gives "A" + "D".
            if (!allTexts.All(texts => texts.Count >= i + 1 && texts[i] == currentTexts[i]))
               result += currentTexts[i];
         }
         return result;
      }

      private static List<string> GetTexts(string mlfb)
      {
         var culture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
         // Carriage returns are removed before splitting on line feeds, so CRLF text yields clean
         // lines.
         return ServiceLocator.Current.GetInstance<IProductService>().GetArticleText(mlfb, culture).Replace("\r", string.Empty).Split('\n').ToList();
      }
   }
}
