/*
 * Builds display strings for the selected option of a group in a C1DataGrid, or formats a plain
 * price. The converter parameter picks the output: "Text", "Price" or "WithoutDiscountPrice".
 * values[0] is a number, a list of items, or a DataGridGroupRow whose rows' data items are
 * searched. The first IpcOptionViewModel with IsSelected set is used, and values[1], where needed,
 * is the currency text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Converters
{

    public class GroupSelectedItemMultiConverter : IMultiValueConverter
    {

        private string GetDirectPrice(double price, string currency, bool withSign = true)
        {
            // Positive prices get a leading + unless withSign is false; negatives keep the - from
            // N2 and zero gets no sign. Formatting uses the current culture; for example, 12.5 and
            // "USD" give "+12.50 USD" under en-US.
            return string.Format("{0}{1:N2} {2}", price > 0 && withSign ? "+" : null, price, currency);
        }

        private string GetIpcOptionPrice(IpcOptionViewModel ipcOption, string currency)
        {
            // A missing or disabled option shows nothing.
            if (ipcOption == null || !ipcOption.IsEnabled)
            {
                return null;
            }

            // A user-edited price wins only if it has a value. Otherwise the L2 price is shown, or
            // a dash placeholder when that is missing too.
            if (ipcOption.IsUserEditIpcPrice)
            {
                if (ipcOption.EditLPrice != null)
                {
                    return GetDirectPrice((double) ipcOption.EditLPrice, currency);
                }
            }

            return ipcOption.L2OptionPrice != null ? GetDirectPrice((double) ipcOption.L2OptionPrice, currency) : "--------";
        }

        private string GetIpcOptionWithoutDiscountPrice(IpcOptionViewModel ipcOption, string currency)
        {
            if (ipcOption == null || !ipcOption.IsEnabled)
            {
                return null;
            }

            if (ipcOption.L2OptionPrice != null)
            {
                // The factor for the option's PriceGroup comes from IpcMetaInfos.IpcService.
                double discount = ipcOption.IpcMetaInfos.IpcService.GetDiscountFactor(ipcOption.PriceGroup);

                // double.Epsilon is the smallest positive double, so this is in effect an exact
                // test for a factor of 1, which means no discount and nothing to show.
                if (Math.Abs(discount - 1) < double.Epsilon)
                {
                    return null;
                }

                double discountBasePrice = (double) ipcOption.L2OptionPrice;
                // Undoes the discount: for example, an L2 price of 90 with factor 0.9 gives 100,
                // shown as "(L2: +100.00 USD)".
                double basePrice = discountBasePrice / discount;

                // Nothing is shown when both prices match, as with a price of 0.
                return Math.Abs(discountBasePrice - basePrice) < double.Epsilon 
                    ? null
                    : string.Format("(L2: {0})", GetDirectPrice(basePrice, currency));
            }

            return null;
        }

        private string GetIpcOptionText(IpcOptionViewModel ipcOption)
        {
            if (ipcOption == null)
            {
                return null;
            }

            string text = ipcOption.OptionText;
            // Invalid text goes on a new, tab-indented line under the option text.
            return string.IsNullOrEmpty(ipcOption.InvalidOptionText) ? text : text + "\n\t" + ipcOption.InvalidOptionText;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }

            string context = (parameter != null ? parameter.ToString() : null) ?? string.Empty;

            // Direct price shapes: a number with a currency, or a number with a currency and a
            // flag, where true drops the + sign.
            if (values[0] is double && values.Length == 2 && context == "Price")
            {
                return GetDirectPrice(System.Convert.ToDouble(values[0]), values[1] as string);
            }

            if (values[0] is double && values.Length == 3 && context == "Price")
            {
                return GetDirectPrice(System.Convert.ToDouble(values[0]), values[1] as string, !(bool) values[2]);
            }

            IList<object> ipcOptions = values[0] as IList<object>;

            if (ipcOptions == null)
            {
                DataGridGroupRow groupRow = values[0] as DataGridGroupRow;

                if (groupRow != null)
                {
                    // Group row input: the data items of its rows are searched.
                    ipcOptions = groupRow.Rows.Select(row => row.DataItem).ToList();
                }
            }

            if (ipcOptions == null)
            {
                return null;
            }

            IpcOptionViewModel ipcOption = ipcOptions.OfType<IpcOptionViewModel>().FirstOrDefault(item => item.IsSelected);

            if (ipcOption == null)
            {
                // No selected option gives an empty string, not null.
                return string.Empty;
            }

            switch (context)
            {
                case "Text":
                    return GetIpcOptionText(ipcOption);
                case "Price":
                    return GetIpcOptionPrice(ipcOption, values[1] as string);
                case "WithoutDiscountPrice":
                    return GetIpcOptionWithoutDiscountPrice(ipcOption, values[1] as string);
                default:
                    // Any other parameter, including none, throws.
                    throw new Exception(string.Format("unknown context by parameter: '{0}'", context));
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
