/*
 * Multi-value converter that makes an auxiliary-switch element visible when any of three slots
 * needs one. It takes the main module MLFB, three currents and three slot MLFBs, resolves the
 * product service at conversion time, and asks AuxiliarySwitchHelper about the primary, secondary
 * and bridge slots in that order. It is one-way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Cyravex.Business.Services;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Converters
{
    class AuxiliarySwitchVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly seven values are required, and the first must be a string; any other shape
            // collapses the element without calling the helper.
            if (values == null || values.Length != 7 || !(values[0] is string))
            {
                return Visibility.Collapsed;
            }

            var mainMlfb = (string)values[0];
            // Values 1 to 3 are currents paired with the slot MLFBs at positions 4 to 6. The slot
            // MLFBs may be null when they are not strings.
            var primaryCurrent = ConvertToInt(values[1]);
            var secondaryCurrent = ConvertToInt(values[2]);
            var bridgeCurrent = ConvertToInt(values[3]);
            var mlfbPrimarySlot = values[4] as string;
            var mlfbSecondarySlot = values[5] as string;
            var mlfbBridgeSlot = values[6] as string;

            // The service is looked up through the service locator on every conversion instead of
            // being injected.
            var productService = ServiceLocator.Current.GetInstance<IBaseProductService>();

            // The checks stop at the first slot that needs a switch, so later slots are only asked
            // while earlier ones do not.
            if(AuxiliarySwitchHelper.NeedsAuxiliarySwitch(productService, mainMlfb, mlfbPrimarySlot, primaryCurrent))
            {
                return Visibility.Visible;
            }
            if (AuxiliarySwitchHelper.NeedsAuxiliarySwitch(productService, mainMlfb, mlfbSecondarySlot, secondaryCurrent))
            {
                return Visibility.Visible;
            }
            if (AuxiliarySwitchHelper.NeedsAuxiliarySwitch(productService, mainMlfb, mlfbBridgeSlot, bridgeCurrent))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        private static int ConvertToInt(object value)
        {
            // Only a boxed double is accepted; null or any other type becomes 0. The fraction is
            // truncated, so 12.9 gives 12.
            return (int)(value as double? ?? 0d);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
