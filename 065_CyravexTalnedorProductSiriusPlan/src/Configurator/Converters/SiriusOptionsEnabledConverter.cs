/*
 * Decides, for a WPF multi-binding, whether an option may be chosen on a filter page, returning
 * false to disable it. A set of option lists is looked up by the page model's name, and any hit on
 * the option's id disables that option.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.Converters
{
    /// <summary>
    /// Class to disable the option that should be disabled
    /// </summary>
    public class SiriusOptionsEnabledConverter : IMultiValueConverter
    {
        /// <summary>
        /// Each dictionary maps a page model name to the option ids disabled on that page; all six
        /// are checked in turn.
        /// </summary>
        private readonly IEnumerable<Dictionary<string, List<string>>> _disabledOptions =
            new List<Dictionary<string, List<string>>>
            {
                Constants.CategoryAndVoltage,
                Constants.ControlSupplyVoltageType,
                Constants.CurrentsExceptMotorCircuitBreaker,
                Constants.Powers,
                Constants.TargetCurrent,
                Constants.CurrentsForMotorCircuitBreaker
            };

        /// <summary>
        ///     Recalculates OptionViewModelBase to bool
        /// </summary>
        /// <param name="values">OptionViewModelBase Value</param>
        /// <param name="targetType">Bool</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //Values: option and pageModel
            if (!(values[0] is OptionViewModelBase option) || !(values[1] is SiriusConfiguratorFilterOptionViewModel pagemodel))
            {
                // If either bound value is not of the expected type, the option stays enabled.
                return true;
            }

            // The first dictionary that lists this page and option decides the result, so an id in
            // several dictionaries still gives false. For example, if page P maps to [A, B],
            // option B on page P is disabled.
            foreach (Dictionary<string, List<string>> dict in _disabledOptions)
            {
                if (dict.TryGetValue(pagemodel.PageModelName, out List<string> opts) &&
                    opts.Contains(option.Option.Id))
                {
                    return false;
                }
            }

            // Enabled when no dictionary lists this option for this page.
            return true;
        }

        /// <summary>
        ///     Not Implemented
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The value only flows from source to target.
            throw new NotSupportedException();
        }
    }
}
