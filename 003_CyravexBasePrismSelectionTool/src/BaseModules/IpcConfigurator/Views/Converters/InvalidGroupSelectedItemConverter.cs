/*
 * Tells whether the selected option in a list carries invalid-option text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class InvalidGroupSelectedItemConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IList<object> ipcOptions = value as IList<object>;

            // Returns an empty string, not a bool, when the value is not a list or nothing is
            // selected. Otherwise it returns true if the first selected IpcOptionViewModel has
            // non-empty InvalidOptionText.
            if (ipcOptions == null)
            {
                return string.Empty;
            }

            IpcOptionViewModel ipcOption = ipcOptions.OfType<IpcOptionViewModel>().FirstOrDefault(item => item.IsSelected);

            if (ipcOption == null)
            {
                return string.Empty;
            }

            return !string.IsNullOrEmpty(ipcOption.InvalidOptionText);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
