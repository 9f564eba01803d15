/*
 * Lets a WPF binding show a single object where an ObservableCollection is expected.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using JetBrains.Annotations;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.Converter
{
    [ValueConversion(typeof (object), typeof (ObservableCollection<object>))]
    [UsedImplicitly]
    public class ToCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null value becomes a one-item collection, and null becomes an empty
            // collection, so the target never receives null.
            if (value != null)
            {
                return new ObservableCollection<object>
                {
                    value
                };
            }
            return new ObservableCollection<object>();
        }

        /// <summary>
        /// The value is passed back unchanged, so the source receives the collection itself rather
        /// than the item that was wrapped.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
