using System;
using System.Collections.Generic;
using Cyravex.Base.Services;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper
{
    /// <summary>
    /// Helper class for the configuration wizard
    /// </summary>
    public static class IpcAssistentPerformanceCalculationHelper
    {
        /// <summary>
        /// Neutral multiplier: a factor of 1 leaves a group's product unchanged.
        /// </summary>
        private const double PerformanceDefaultFactor = 1;
        /// <summary>
        /// Fallback CPU rating used when no selected CPU value has a parsable PassMarkRating or no
        /// graph matches the mlfb.
        /// </summary>
        private const double IpcDefaultPerformanceRating = 100;
        private const string GeneralGroup = "GeneralGroup";
        /// <summary>
        /// The summed group factors are multiplied by this, e.g. groups 1.5 and 2 give (1.5 + 2) *
        /// 4 = 14.
        /// </summary>
        private const double PerformanceRequirementGeneralScale = 4;

        /// <summary>
        /// "PassMarkRating" attribute of <see cref="OptionListValue"/>
        /// </summary>
        /// <param name="listValue">Listvalue of an Option</param>
        /// <returns>PassMarkRating as string</returns>
        private static string GetPassMarkRating(OptionListValue listValue)
        {
            // Null when the property is missing or is not stored as a string.
            return listValue.GetProperty("PassMarkRating") as string;
        }

        /// <summary>
        /// Checks whether a <see cref="OptionListValue"/> has a scale value
        /// </summary>
        /// <param name="listValue">Listvalue of an Option</param>
        /// <returns>True if "PassMarkRating" attribute is not empty</returns>
        public static bool HasPassMarkRating(OptionListValue listValue)
        {
            return !string.IsNullOrEmpty(GetPassMarkRating(listValue));
        }

        /// <summary>
        /// Returns the performance rating scale value (higher number means better performance) for the selected CPU option
        /// If no CPU is selected, the performance rating will be <see cref="IpcDefaultPerformanceRating"/>.
        /// </summary>
        /// <param name="productDefinitionGraph">The configuration that is used for the performance rating</param>
        /// <returns>Scale value for the CPU</returns>
        private static double PassMarkRatingForSelectedCpuOption(IProductDefinitionGraph productDefinitionGraph)
        {
            // Same value as IpcDefaultPerformanceRating, kept as a local constant.
            const double ipcDefaultPerformanceRating = 100;
            OptionListValue selectedListOptionValue =
                productDefinitionGraph.GetInputElements<OptionListValue>()
                    .Where(olv => olv.Selected).FirstOrDefault(HasPassMarkRating);
            // A null value shouldn't get to this point but be sure anyway.
            if (selectedListOptionValue == null)
            {
                return ipcDefaultPerformanceRating;
            }
            // Should hold the CPU rating
            double passMarkRating;
            // Parsed with the invariant culture so a decimal point reads the same on every locale;
            // unparsable text falls back to the default rating.
            return double.TryParse(GetPassMarkRating(selectedListOptionValue), NumberStyles.Any,
                CultureInfo.InvariantCulture, out passMarkRating)
                ? passMarkRating
                : ipcDefaultPerformanceRating;
        }

        /// <summary>
        /// Get the PassMarkRating of the CPU selected by the given  as a scale value (higher number means better performance).
        /// Current performance rating
        /// </summary>
        /// <param name="ipcService">The IPC Service</param>
        /// <param name="deviceType">The IPC article deviceType</param>
        /// <param name="ipcMlfb">The IPC article Identifiable</param>
        /// <returns>Scale value for the CPU</returns>
        public static double PassMarkRatingForMlfb(IIpcService ipcService, string deviceType, string ipcMlfb)
        {
            // Get a type graph from the specified data.
            var productDefinitionGraph = GetTypeGraphForIpcMlfb(ipcService, deviceType, ipcMlfb);
            // Null here means the mlfb could not be applied to the device type's graph.
            if (productDefinitionGraph == null)
            {
                return IpcDefaultPerformanceRating;
            }
            return PassMarkRatingForSelectedCpuOption(productDefinitionGraph);
        }

        /// <summary>
        /// Creates a product definition graph for an ipc device type and mlfb.
        /// </summary>
        /// <param name="ipcService">The IpcService</param>
        /// <param name="deviceType">The device type for the ipc</param>
        /// <param name="ipcMlfb">The mlfb for the ipc</param>
        /// <returns>The product definition graph for the type structure.</returns>
        private static IProductDefinitionGraph GetTypeGraphForIpcMlfb(IIpcService ipcService, string deviceType, string ipcMlfb)
        {
            // An unknown device type throws, while an mlfb that does not match returns null.
            var productDefinitionGraph = ipcService.GetIpcTypeStructure(deviceType, null, true) as IProductDefinitionGraph;
            if (productDefinitionGraph == null)
            {
                // Device type doesn't exist in capd.
                throw new NullReferenceException("Devicetype not found in .capd file");
            }
            Group selectedProductType = productDefinitionGraph.GetSelectedProductType();
            // The graph is returned only if the mlfb's option values could all be selected in it.
            return IpcQueriesSubString.SelectListValuesForMlfbConfiguration(productDefinitionGraph, selectedProductType, ipcMlfb) ? productDefinitionGraph : null;
        }

        /// <summary>
        /// Get the performance factor (higher number means better performance) for the given option.
        /// </summary>
        /// <param name="option">An option for performance rating</param>
        /// <param name="performanceGroupName">[return] The name of the group the factor is valid for.</param>
        /// <returns>Performance factor of the given option</returns>
        private static double CalculatePerformanceFactorForOption(Option option,
            SelectionOption filterOption, out string performanceGroupName)
        {
            // The type checks are independent; an option of none of the three types, or null,
            // keeps factor 1 and a null group, which later goes to GeneralGroup.
            performanceGroupName = null;
            double factor = PerformanceDefaultFactor;
            if (option is OptionBool)
            {
                factor = PerformanceFactorForBooleanOption((OptionBool)option, filterOption, out performanceGroupName);
            }
            if (option is OptionNumber)
            {
                factor = PerformanceFactorForNumberOption((OptionNumber)option, filterOption, out performanceGroupName);
            }
            if (option is OptionList)
            {
                factor = PerformanceFactorForListOption((OptionList)option, filterOption, out performanceGroupName);
            }
            return factor;
        }

        /// <summary>
        /// Get the performance factor for the given filter element.
        /// </summary>
        /// <param name="inputElement">A filter option element.</param>
        /// <returns>Performance factor of the given filter element</returns>
        private static double GetPerformanceFactorFromOption(ProductDefinitionElement inputElement)
        {
            double result;
            // A missing or unparsable "PerformanceFactor" gives the neutral factor 1.
            return double.TryParse(inputElement.GetProperty("PerformanceFactor") as string ?? string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : PerformanceDefaultFactor;
        }

        /// <summary>
        /// Get the performance group name for the given input element. The group name decides whether the performance factor is
        /// part of the overall performance requierement calculation.
        /// NULL here means that the corresponding performance factor shouldn't be used in the calculation.
        /// </summary>
        /// <param name="inputElement">An element that can influence the performance factor calculation.</param>
        /// <returns>Performance group of the given input element</returns>
        private static string GetPerformanceGroupName(ProductDefinitionElement inputElement)
        {
            return inputElement.GetProperty("PerformanceGroup") as string;
        }

        /// <summary>
        /// Get the information whether the performance factor for this element should be used unchanged as a factor
        /// or whether it's a reciprocal factor.
        /// </summary>
        /// <param name="inputElement">The input element.</param>
        /// <returns>True if this is a reciprocal performance factor</returns>
        private static bool GetIsReciprocalPerformanceFactor(ProductDefinitionElement inputElement)
        {
            // Only the exact text "True" enables this; "true" and a bool value do not.
            return inputElement.GetProperty("PerformanceFactorIsReciprocal") as string == bool.TrueString;
        }

        /// <summary>
        /// Get the information whether the performance factor for this element should be used unchanged as a factor
        /// or whether the factor is to be used inverted.
        /// </summary>
        /// <param name="inputElement">The input element.</param>
        /// <returns>True if this is an inverse performance factor</returns>
        private static bool GetIsInversePerformanceFactor(ProductDefinitionElement inputElement)
        {
            return inputElement.GetProperty("PerformanceFactorIsInverse") as string == bool.TrueString;
        }

        /// <summary>
        /// Get the information whether the performance factor should be used unmodified
        /// only if nothing but it has been collected in its own group.
        /// This means: Any factor collected only by this performance factor will be used unmodified, otherwise any pure coefficients
        /// will be ignored.
        /// </summary>
        /// <param name="inputElement">The input element.</param>
        /// <returns>True if it's a performance factor that affects others but doesn't use any in its own calculation</returns>
        private static bool GetIsPurePerformanceCoefficient(ProductDefinitionElement inputElement)
        {
            return inputElement.GetProperty("PerformanceFactorIsPureCoefficient") as string == bool.TrueString;
        }

        /// <summary>
        /// Calculate the performance factor for a bool option. Either the option is true (then the factor applies) or it
        /// isn't set (in which case we only use the default factor of 1).
        /// </summary>
        /// <param name="optionBool">The option.</param>
        /// <param name="filterOption">Filter option with its typed value</param>
        /// <param name="performanceGroupName">[return] The group name this option should be collected in.</param>
        /// <returns>The performance factor</returns>
        public static double PerformanceFactorForBooleanOption(OptionBool optionBool,
            SelectionOption filterOption,
            out string performanceGroupName)
        {
            double factorForOption = GetPerformanceFactorFromOption(optionBool);
            performanceGroupName = GetPerformanceGroupName(optionBool);
            var boolOption = filterOption as BooleanOption;
            if (boolOption == null)
            {
                return PerformanceDefaultFactor;
            }
            // Any value other than exactly "True" gives the neutral factor 1.
            return bool.TrueString.Equals(boolOption.Value) ? factorForOption : 1;
        }

        /// <summary>
        /// Calculate the performance factor for a number option. We're using the default factor times the
        /// fraction of the typed value and the maximum value of the option.
        /// </summary>
        /// <param name="optionNumber">The option.</param>
        /// <param name="filterOption">Filter option with its typed value</param>
        /// <param name="performanceGroupName">[return] The group name this option should be collected in.</param>
        /// <returns>The performance factor</returns>
        private static double PerformanceFactorForNumberOption(OptionNumber optionNumber,
            SelectionOption filterOption, out string performanceGroupName)
        {
            double factorForOption = GetPerformanceFactorFromOption(optionNumber);
            performanceGroupName = GetPerformanceGroupName(optionNumber);
            var spinnerOption = filterOption as SpinnerOption;
            if (spinnerOption == null)
            {
                return PerformanceDefaultFactor;
            }

            double currentValueAsDouble;
            // Non-numeric input gives the neutral factor instead of an error.
            if (!double.TryParse(spinnerOption.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out currentValueAsDouble))
            {
                return PerformanceDefaultFactor;
            }

            // We have to make sure, that we don't use reciprocal or inverse factors while currentValueAsDouble is zero, since 0 is not 
            // a valid value for the factor.
            if (GetIsReciprocalPerformanceFactor(optionNumber) && currentValueAsDouble > 0)
            {
                // Reciprocal mapping, e.g. an input of 4 gives 0.25; it is skipped at 0 to avoid a
                // division by zero.
                currentValueAsDouble = 1 / currentValueAsDouble;
            }
            if (GetIsInversePerformanceFactor(optionNumber))
            {
                // Inversion applies after the reciprocal step, e.g. a max of 10 and an input of 4
                // give 6. The result can reach 0 or go negative when the input is at or above the
                // maximum.
                currentValueAsDouble = optionNumber.DefaultMaxValue - currentValueAsDouble;
            }
            // The mapped input is multiplied by the option's factor, e.g. an input of 8 with
            // factor 0.5 gives 4.
            return currentValueAsDouble * factorForOption;
        }

        /// <summary>
        /// Calculate the performance factor for a list option. We're using the default factor multiplied with the factor for the selected
        /// value
        /// </summary>
        /// <param name="optionList">The option.</param>
        /// <param name="filterOption">Filter option with its typed value</param>
        /// <param name="performanceGroupName">[return] The group name this option should be collected in.</param>
        /// <returns>The performance factor</returns>
        private static double PerformanceFactorForListOption(OptionList optionList,
            SelectionOption filterOption,
            out string performanceGroupName)
        {
            // Empty, not null, so the factor lands in GeneralGroup unless a list value is matched.
            performanceGroupName = string.Empty;
            var listFilterOption = filterOption as ListOption;
            if (listFilterOption == null)
            {
                return PerformanceDefaultFactor;
            }
            // Only outgoing edges of this list count; the value is matched by Name against the
            // typed filter value.
            var listValue = optionList.Edges.Where(e => e.Source == optionList).Select(e => e.Target).OfType<OptionListValue>().FirstOrDefault(val => val.Name == listFilterOption.Value);
            if (listValue == null)
            {
                performanceGroupName = null;
                return PerformanceDefaultFactor;
            }
            performanceGroupName = GetPerformanceGroupName(listValue);
            return GetPerformanceFactorFromOption(listValue);
        }

        /// <summary>
        /// Add the factor to the sum of factors grouped by their performance group.
        /// </summary>
        /// <param name="factorByGroup">[in,out] The dictionary of performance factor sums grouped by performance group.</param>
        /// <param name="groupName">Name of the performance group.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="isPureCoefficient">True to is pure coefficient.</param>
        private static void StorePerformanceFactorForGroup(IDictionary<string, double> factorByGroup,
            string groupName,
            double factor,
            bool isPureCoefficient)
        {
            // Factors without a group are collected in the shared GeneralGroup.
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = GeneralGroup;
            }

            // A comma-separated group name applies the same factor to each listed group, e.g. "A,
            // B" multiplies both A and B.
            foreach (string sourceGroupName in groupName.Split(',').Select(group => group.Trim()))
            {
                UpdatePerformanceFactorForGroup(factorByGroup, sourceGroupName, factor, isPureCoefficient);
            }
        }

        /// <summary>
        /// Sum up all the factors calculated for the different performance groups
        /// </summary>
        /// <param name="factorByGroup">A dictionary storing all the different factors for each performance group.</param>
        /// <returns>A sum of the factor for each group</returns>

        private static double SumOfPerformanceGroupFactors(Dictionary<string, double> factorByGroup)
        {
            // DefaultIfEmpty makes an empty dictionary sum to 0 instead of Aggregate throwing.
            return factorByGroup.Values.DefaultIfEmpty().Aggregate((a, b) => a + b);
        }

        /// <summary>
        /// Update the factor dictionary with a single factor.
        /// </summary>
        /// <param name="factorByGroup">A dictionary storing all the different factors for each performance group.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="isPureCoefficient">True to is pure coefficient.</param>
        private static void UpdatePerformanceFactorForGroup(IDictionary<string, double> factorByGroup,
            string groupName,
            double factor,
            bool isPureCoefficient)
        {
            double currentFactor;
            if (!factorByGroup.TryGetValue(groupName, out currentFactor))
            {
                // A pure coefficient only scales a group that already has a factor, so order
                // matters: one seen before the group's first regular factor is lost.
                if (isPureCoefficient)
                {
                    //If we encounter a pure coefficient without a base factor, it's no factor at all - just ignore it
                    return;
                }
                //All non-pure coefficients add a base factor
                currentFactor = PerformanceDefaultFactor;
            }
            //We start with the default factor - so we calculate it always multiplicative
            var newFactor = currentFactor * factor;
            // Factors within a group multiply, e.g. 1 * 2 * 1.5 = 3.
            factorByGroup[groupName] = newFactor;
        }

        /// <summary>
        /// Calculate the performance requirement for the filter settings selected by the user.
        /// </summary>
        public static double CalculatePerformanceRequirementForFilterSettings(Dictionary<SelectionOption, IBusinessObject> currentFilterOptions)
        {
            var performanceFactorByGroup = new Dictionary<string, double>();

            foreach (var filterOfromGroup in currentFilterOptions)
            {
                string performanceGroupName;

                // A value that is not an Option gives null; CalculatePerformanceFactorForOption
                // then returns factor 1 with a null group.
                var option = filterOfromGroup.Value as Option;
                var factor = CalculatePerformanceFactorForOption(option, filterOfromGroup.Key,
                    out performanceGroupName);

                // Pure Performance factors: Only used if the involved group resulting performance factor would be unmodified otherwise
                var isPureCoefficient = option != null && GetIsPurePerformanceCoefficient(option);

                StorePerformanceFactorForGroup(performanceFactorByGroup, performanceGroupName, factor, isPureCoefficient);
            }

            // Groups add up while factors inside a group multiply, so each group contributes
            // independently before the final scaling.
            return SumOfPerformanceGroupFactors(performanceFactorByGroup) * PerformanceRequirementGeneralScale;
        }
    }
}
