/*
 * Matches configuration wizard filter settings against the product-type groups of a product
 * definition graph. A setting's key is its "AssistantValueKey" property, or "SelectionTypeId" when
 * that one is null or empty, and IpcAssistantPropertiesHelper resolves each key to an assistant
 * option in the graph. One public method returns the setting-to-option map. The other builds a
 * key-to-option map, keeps the groups that pass every setting, and sorts them by their parent
 * group's sorting and then by their own. Each setting is checked with a list or number rule chosen
 * by the option's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using OptionTypes = Cyravex.Business.ProductDefinition.Model.OptionTypes;

namespace Cyravex.Base.Prism.SelectionTool.Filters.ConfigurationWizardAssistant
{
    public class ConfigurationWizardAssistantFilter : IConfigurationWizardAssistantFilter
    {
        /// <summary>
        /// Throws InvalidCastException when the graph is null or is not a product definition graph.
        /// </summary>
        public Dictionary<SelectionOption, IBusinessObject> GetActiveOptionToFilterItemMap(IXGraph graph, IEnumerable<SelectionOption> filterSettings)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            if (null == productDefinitionGraph)
            {
                throw new InvalidCastException("IXGraph could not be cast to IProductDefinitionGraph");
            }

            return GetFilterSettingToOptionMap(filterSettings, productDefinitionGraph);
        }

        /// <summary>
        /// Equal applies when the option has no string "CompareOperator" property. If the string
        /// does not parse, Enum.TryParse sets the out value to the enum's zero value.
        /// </summary>
        private static CompareOperators GetCompareOperator(OptionNumber assistantOption)
        {
            var compareOperator = CompareOperators.Equal;
            var rawvalue = assistantOption.GetProperty("CompareOperator") as string;
            if (null != rawvalue)
            {
                Enum.TryParse(rawvalue, out compareOperator);
            }

            return compareOperator;
        }

        /// <summary>
        /// Uses the same cast check as the method above, and the result is materialised with ToList
        /// before it is returned.
        /// </summary>
        public IEnumerable<IBusinessObject> GetDeviceTypesByFilterItems(IXGraph graph, IEnumerable<SelectionOption> filterSettings)
        {
            var productDefinitionGraph = graph as IProductDefinitionGraph;
            if (null == productDefinitionGraph)
            {
                throw new InvalidCastException("IXGraph could not be cast to IProductDefinitionGraph");
            }

            var assistantKeysToOptions = GetKeyToOptionMapForFilterSettings(filterSettings, productDefinitionGraph);

            // Groups are ordered first by their parent group's Sorting value and then by their
            // own, so all children of one parent stay next to each other.
            return GetFilteredGroups(productDefinitionGraph, filterSettings, assistantKeysToOptions).OrderBy(group => productDefinitionGraph.GetParentGroup(group).Sorting).ThenBy(group => group.Sorting).ToList<Group>();
        }

        private static IEnumerable<Group> GetFilteredGroups(IProductDefinitionGraph productDefinitionGraph, IEnumerable<SelectionOption> filterSettings, IDictionary<string, Option> assistantKeysToOptions)
        {
            // Both Where clauses run lazily and are only evaluated when the caller enumerates the
            // result.
            return productDefinitionGraph.GetInputElements<Group>().Where(group => group.ProductType).Where(group => GroupSatisfiesFilterSettings(group, filterSettings, assistantKeysToOptions));
        }

        private static Dictionary<SelectionOption, IBusinessObject> GetFilterSettingToOptionMap(IEnumerable<SelectionOption> filterSettings, IProductDefinitionGraph productDefinitionGraph)
        {
            var filterSettingsToOptionsMap = new Dictionary<SelectionOption, IBusinessObject>();

            // A setting that appears twice keeps its first option, but the option lookup runs
            // again for each repeat.
            foreach (var filterSetting in filterSettings)
            {
                var filterSettingValueKey = filterSetting.GetProperty("AssistantValueKey") as string;
                var assistantValueKey = string.IsNullOrEmpty(filterSettingValueKey)
                        ? filterSetting.GetProperty("SelectionTypeId") as string
                        : filterSettingValueKey;

                var assistantOption = IpcAssistantPropertiesHelper.GetAssistantOption(productDefinitionGraph, assistantValueKey);
                // Settings are compared with SelectionOption's own equality, whatever that type
                // defines.
                if (!filterSettingsToOptionsMap.ContainsKey(filterSetting))
                {
                    filterSettingsToOptionsMap.Add(filterSetting, assistantOption);
                }
            }

            return filterSettingsToOptionsMap;
        }

        private static Dictionary<string, Option> GetKeyToOptionMapForFilterSettings(IEnumerable<SelectionOption> filterSettings, IProductDefinitionGraph productDefinitionGraph)
        {
            // Uses the same key fallback as above. The Select is lazy, so the foreach loop below
            // enumerates it exactly once.
            var assistantValueKeys = filterSettings.Select(so =>
            {
                var filterSettingValueKey = so.GetProperty("AssistantValueKey") as string;
                if (!string.IsNullOrEmpty(filterSettingValueKey))
                {
                    return filterSettingValueKey;
                }
                return so.GetProperty("SelectionTypeId") as string;
            });

            var keysToOptionMap = new Dictionary<string, Option>();
            foreach (string assistantValueKey in assistantValueKeys)
            {
                var closureAssistantValueKey = assistantValueKey;
                var assistantOption = IpcAssistantPropertiesHelper.GetAssistantOption(productDefinitionGraph, assistantValueKey);
                // Two settings with the same key share one entry, and the option looked up first
                // is kept.
                if (!keysToOptionMap.ContainsKey(closureAssistantValueKey))
                {
                    keysToOptionMap.Add(closureAssistantValueKey, assistantOption);
                }
            }

            return keysToOptionMap;
        }

        private static bool GroupOptionSatisfiesFilterSettingForList(SelectionOption filterItem, string groupAssistantProperty, bool isMultiList)
        {
            if (isMultiList)
            {
                return GroupOptionSatisfiesFilterSettingForMultiList(filterItem, groupAssistantProperty);
            }

            return filterItem.Name == groupAssistantProperty;
        }

        private static bool GroupOptionSatisfiesFilterSettingForMultiList(SelectionOption filterItem, string groupAssistantProperty)
        {
            // Groups with an empty property value never match a list entry.
            if (string.IsNullOrEmpty(groupAssistantProperty))
            {
                return false;
            }

            // Entries are split on commas without trimming. "A,B" matches the name "B", but "A, B"
            // yields " B" and does not.
            var assistantValueKeys = groupAssistantProperty.Split(',');
            return assistantValueKeys.Contains(filterItem.Name);
        }

        private static bool GroupOptionSatisfiesFilterSettingForNumber(SpinnerOption filterItem, OptionNumber assistantOption, string groupAssistantProperty)
        {
            if (null == filterItem)
            {
                throw new ArgumentNullException("filterItem", "Invalid selection option parameter");
            }

            if (null == assistantOption)
            {
                throw new ArgumentNullException("assistantOption", "Invalid usage - option is not an option number instance");
            }

            // If either the filter value or the group value cannot be parsed with the current
            // culture's number format, the group passes instead of being excluded.
            double filterOptionValue;
            if (!double.TryParse(filterItem.Value, out filterOptionValue))
            {
                return true;
            }
            double groupOptionValue;
            if (!double.TryParse(groupAssistantProperty, out groupOptionValue))
            {
                return true;
            }
            // The filter value is the left operand. For example, filter 16 against group 32 with
            // LessThanOrEqual gives 16 <= 32, which is true.
            switch (GetCompareOperator(assistantOption))
            {
                case CompareOperators.Equal:
                    // Equality allows a small tolerance, so 4.0005 counts as equal to 4.
                    return Math.Abs(filterOptionValue - groupOptionValue) < 0.001;
                case CompareOperators.LessThanOrEqual:
                    return filterOptionValue <= groupOptionValue;
                case CompareOperators.LessThan:
                    return filterOptionValue < groupOptionValue;
                case CompareOperators.GreaterThan:
                    return filterOptionValue > groupOptionValue;
                case CompareOperators.GreaterThanOrEqual:
                    return filterOptionValue >= groupOptionValue;
                default:
                    // Any operator outside these five makes the whole group query fail instead of
                    // skipping the group.
                    throw new ArgumentException("Invalid comparison operator for assistant option");
            }
        }

        private static bool GroupSatisfiesFilterSettings(Group group, IEnumerable<SelectionOption> filterSettings, IDictionary<string, Option> assistantKeysToOptions)
        {
            // With no filter settings, All returns true, so every product-type group passes.
            return filterSettings.All(filterItem => GroupSatisfiesSingleFilterSetting(group, filterItem, assistantKeysToOptions));
        }

        private static bool GroupSatisfiesSingleFilterSetting(Group group, SelectionOption filterItem, IDictionary<string, Option> assistantKeysToOptions)
        {
            // Only "AssistantValueKey" is checked here, with no "SelectionTypeId" fallback, so
            // settings keyed only by selection type accept every group.
            var assistantValueKey = filterItem.GetProperty("AssistantValueKey") as string;
            if (string.IsNullOrEmpty(assistantValueKey))
            {
                return true;
            }

            // This key is always in the map, because a non-empty AssistantValueKey is the key the
            // map builder used for this setting.
            var assistantOption = assistantKeysToOptions[assistantValueKey];
            // Performance options never exclude a group at this point.
            if (IpcAssistantPropertiesHelper.IsPerformanceOption(assistantOption))
            {
                return true;
            }

            var groupAssistantProperty = IpcAssistantPropertiesHelper.GetIpcAssistantPropertyValue(group, assistantValueKey);
            // A group that lacks a value for this key is excluded from the results.
            if (string.IsNullOrEmpty(groupAssistantProperty))
            {
                return false;
            }

            // True only for an OptionList in Single selection mode. It is passed on as the
            // multi-list flag, which makes the group value be read as a comma-separated list;
            // otherwise the whole value must equal the setting's Name.
            var isOptionList = assistantOption is OptionList && (assistantOption as OptionList).SelectionMode == SelectionModes.Single;

            switch (assistantOption.OptionType)
            {
                case OptionTypes.List:
                    return GroupOptionSatisfiesFilterSettingForList(filterItem, groupAssistantProperty, isOptionList);

                case OptionTypes.Number:
                    // A setting that is not a SpinnerOption, or an option that is not an
                    // OptionNumber, reaches the callee as null and raises ArgumentNullException.
                    return GroupOptionSatisfiesFilterSettingForNumber(filterItem as SpinnerOption, assistantOption as OptionNumber, groupAssistantProperty);

                default:
                    // Options of any other type accept every group.
                    return true;
            }
        }
    }
}
