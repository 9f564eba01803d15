/*
 * WPF value converter that turns a bound value into display text. An OptionListValue gives its
 * Name. A List<object> whose first item is an AdditionalOptionViewModel gives that item's
 * ParentDescription. Null, an empty list and any other value give an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Business.ProductDefinition.Model.Structure;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{
    public class AdditionalIpcOptionTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }

            var additionalOptions = value as OptionListValue;
            if (additionalOptions != null)
            {
                return additionalOptions.Name;
            }

            // Only an actual List<object> passes; a List<AdditionalOptionViewModel> is a different
            // type and returns an empty string.
            if (value is List<Object> == false)
            {
                return String.Empty;
            }

            var listValue = (List<object>) value;
            var singleValue = listValue.FirstOrDefault() as AdditionalOptionViewModel;

            if (singleValue != null)
            {
                return singleValue.ParentDescription;
            }

            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back throws, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
