using System;
using System.Globalization;
using System.Windows.Data;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Converter
{
    /// <summary>
    /// Provides the a value converter that merges the state value of a DataGridGroupRow which indicates the current AllArticleCount.
    /// </summary>
    public class ClipboardMergeValueConverter : IMultiValueConverter
    {

        /// <summary>
        ///     Converts a the AllArticleCount of a <see cref="DataGridGroupRow" /> into a string like 'ValueOfGroup
        ///     (AllArticleCount)'.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are required. Example: "Doors" and 7 give "Doors (7)".
            if (values == null || values.Length != 2)
            {
                return string.Empty;
            }

            return values[0] + " (" + values[1] + ")";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
