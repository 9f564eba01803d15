/*
 * Indents a tree item by a left margin of Length times its nesting depth, so with Length 19 an
 * item two levels deep gets a left margin of 38, while any value that is not a TreeViewItem gets
 * no margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Cyravex.Windows.Converters
{
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TreeViewItem item = value as TreeViewItem;
            return item == null
                                        ? new Thickness(0)
                                        : new Thickness(Length*item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
