/*
 * Builds menu content from a sequence of ContextMenuItem models, turning each into a MenuItem or a
 * Separator. It recurses into sub-items, so a nested model yields a nested menu. A null input
 * yields null; otherwise a List of the built controls is returned in input order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cyravex.Windows.Controls.ContextMenu;

namespace Cyravex.Windows.Converters
{
    public class MenuItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var returnlist = new List<object>();
                foreach (var item in (value as IEnumerable<ContextMenuItem>))
                {
                    // A null Text marks a separator entry, and its other properties are ignored.
                    if (item.Text == null)
                    {
                        returnlist.Add(new Separator());
                        continue;
                    }
                    // Each MenuItem copies its enabled state, icon, text and command from the
                    // model and stretches to fill its row. Sub-items go through this same method,
                    // and its List result is an IEnumerable<object>, so the cast succeeds; a null
                    // SubItems leaves the item without children.
                    var menuitem = new MenuItem
                                       {
                                           Name = "MenuItem_",
                                           IsEnabled = item.IsEnabled,
                                           Icon = item.Icon,
                                           Header = item.Text,
                                           Command = item.ContextMenuItemCommand,
                                           HorizontalContentAlignment = HorizontalAlignment.Stretch,
                                           HorizontalAlignment = HorizontalAlignment.Stretch,
                                           VerticalAlignment = VerticalAlignment.Stretch,
                                           VerticalContentAlignment = VerticalAlignment.Stretch,
                                           ItemsSource = item.SubItems != null ? Convert(item.SubItems, targetType, parameter, culture) as IEnumerable<object> : null,
                                       };
                    returnlist.Add(menuitem);
                }

                return returnlist;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
