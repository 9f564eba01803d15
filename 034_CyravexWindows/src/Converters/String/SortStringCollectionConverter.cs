/*
 * Presents a bound IList sorted ascending by the property named in the converter parameter. The
 * value is returned as it is when no name is given or the value is not an IList.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Windows.Data;

namespace Cyravex.Windows.Converters.String
{
    public class SortStringCollectionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter == null ? string.Empty : parameter.ToString();
            if (string.IsNullOrEmpty(parameterString))
            {
                return value;
            }

            //We only run in, if we have to sort a collection
            var list = value as IList;
            if (list == null)
            {
                return value;
            }

            // The sort description takes the parameter as a property name, so "Name" sorts items
            // by their Name property, and the view is returned in place of the list.
            var viewSource = new WeakListCollectionView(list);
            var sortDesciption = new SortDescription(parameterString, ListSortDirection.Ascending);
            viewSource.SortDescriptions.Add(sortDesciption);
            return viewSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
