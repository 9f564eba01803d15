#region Using statements

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Group = Cyravex.Business.ProductDefinition.Model.Structure.Group;

#endregion

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public static class IpcAssistantPropertiesHelper
    {
        public struct PropertyNames
        {
            public const string AssistantValueKey = "AssistantValueKey";
        }

        /// <summary>
        /// For a OptionList, return the possible values.
        /// </summary>
        public static List<string> AvailableChoicesForAssistantOption(Option option, IProductDefinitionGraph productDefinitionGraph)
        {
            return ChoicesForOption(option, productDefinitionGraph).ToList();
        }

        /// <summary>
        /// calculate the possible selections for IPC drop down lists.
        /// </summary>
        public static List<string> ChoicesForListOption(Option groupOption, IProductDefinitionGraph productDefinitionGraph, bool isMultiSelection)
        {
            var result = AvailableChoicesForAssistantOption(groupOption, productDefinitionGraph);
            if (!isMultiSelection)
            {
                // Single selection lists start with an empty entry so that no choice can be
                // selected; multi selections leave it out.
                result.Insert(0, string.Empty);
            }
            return result;
        }

        private static IEnumerable<string> ChoicesForOption(Option option, IProductDefinitionGraph productDefinitionGraph)
        {
            // known types that can be IPC
            if (option is OptionList)
            {
                return productDefinitionGraph.GetOptionListValuesFromOption(option as OptionList).Select(olv => olv.Name);
            }

            if (option is OptionNumber)
            {
                // A number option offers its current value as its only choice.
                return new[] {option.Value.StringValue};
            }

            throw new NotImplementedException("Need more option types");
        }

        /// <summary>
        /// Based on a given string, return the string with all whitespace removed.
        /// 
        /// Example: "Some String With Spaces" becomes "SomeStringWithSpaces".
        /// </summary>
        public static string CompressedName(string originalString)
        {
            // Matches any whitespace, including tabs and line breaks, not only spaces.
            return Regex.Replace(originalString, @"\s+", "");
        }

        public static string GenerateIpcOptionKey(string categoryGroupName, string subGroupName)
        {
            var compressedCategoryGroupName = CompressedName(categoryGroupName);
            var compressedSubGroupName = CompressedName(subGroupName);
            // Example: "Main Board" and "Cpu Type" give
            // "AssistantDefinitionPrefix.MainBoard.CpuType".
            return "AssistantDefinitionPrefix." + compressedCategoryGroupName + "." + compressedSubGroupName;
        }

        public static Group GetAssistantGroup(IProductDefinitionGraph productDefinitionGraph)
        {
            // Throws if the product definition has no direct child group named "Assistant".
            return productDefinitionGraph.GetGroupsFromParent(productDefinitionGraph.GetProductDefinition()).First(group => group.Name == "Assistant");
        }

        public static IEnumerable<Group> GetAssistantGroups(IProductDefinitionGraph productDefinitionGraph)
        {
            var assistantGroup = GetAssistantGroup(productDefinitionGraph);
            return productDefinitionGraph.GetGroupsFromParent(assistantGroup).OrderBy(group => group.Sorting);
        }

        /// <summary>
        /// Finds the assistant option identified by the given key.
        /// </summary>
        /// <param name="productDefinitionGraph">The graph to search in.</param>
        /// <param name="key">
        ///     Must follow "AssistantDefinitionPrefix.[CategoryName].[GroupName].[OptionName]" In this exact
        ///     pattern Each individual part is required and must be without any special characters.
        /// </param>
        public static Option GetAssistantOption(IProductDefinitionGraph productDefinitionGraph, string key)
        {
            // Index 1 is the category, 2 the group, 3 the option; a key with fewer than four parts
            // throws an index error, and unmatched names throw from First.
            var keyPathComponents = key.Split('.');
            var group =
                productDefinitionGraph.GetInputElements<Group>().First(
                    group1 => CompressedName(group1.Name) == keyPathComponents[2] && CompressedName(productDefinitionGraph.GetParentGroup(group1).Name) == keyPathComponents[1]);

            return
                productDefinitionGraph.GetOptionsFromGroup(group).First(
                    opt => CompressedName(opt.Name) == keyPathComponents[3]);
        }

        /// <summary>
        /// For an assistant definition property, retrieve the implied IPC property value.
        /// 
        /// Assistant definition properties are composed of parts, splitted by ".". Example:
        ///     AssistantDefinitionPrefix.pagePerformance.performanceConfiguration
        /// The full key is used first for querying the property IPC value. if that fails, a lookup will be done with only the
        /// first three parts.
        /// </summary>
        /// <returns>Returns null if there is no such property.</returns>
        public static string GetIpcAssistantPropertyValue(Group ipcGroup, string key)
        {
            // Example: "A.B.C.D" is tried in full first, then as "A.B.C".
            var categoryDescriptionKey = string.Join(".", key.Split('.').Take(3));
            var propertyValue = PropertyValueForGroupKey(ipcGroup, key);

            // An empty property value counts as missing, so the shorter key is tried as well.
            if (string.IsNullOrEmpty(propertyValue))
            {
                return PropertyValueForGroupKey(ipcGroup, categoryDescriptionKey);
            }
            return propertyValue;
        }

        private static string PropertyValueForGroupKey(Group ipcGroup, string key)
        {
            if (ipcGroup.GetProperty(key) == null)
            {
                return null;
            }
            return ipcGroup.GetProperty(key).ToString();
        }

        /// <summary>
        /// Gives all groups which are marked as IPC groups.
        /// </summary>
        public static IEnumerable<Group> GetProductTypes(IProductDefinitionGraph productDefinitionGraph)
        {
            return productDefinitionGraph.GetInputElements<Group>().Where(group => group.ProductType);
        }

        /// <summary>
        /// Checks if any option of the given assistant group or any of its sub-groups is a Performance option.
        /// </summary>
        public static bool IsPerformanceGroup(IProductDefinitionGraph productDefinitionGraph, Group assistantGroup)
        {
            return productDefinitionGraph.GetGroupsRecursive(assistantGroup)
                .Concat(new[] { assistantGroup })
                .SelectMany(productDefinitionGraph.GetOptionsFromGroup)
                .Any(IsPerformanceOption);
        }

        public static bool IsPerformanceOption(Option option)
        {
            return !string.IsNullOrEmpty(option.GetProperty("PerformanceAssistantOption") as string);
        }

        public static IpcAssistantOptionTypes OptionTypes2AssistantOptionTypes(OptionTypes optionType, Option option)
        {
            switch (optionType)
            {
                case OptionTypes.Number:
                    return IpcAssistantOptionTypes.Number;
                case OptionTypes.List:
                    if (((OptionList)option).IsNumberList)
                    {
                        return IpcAssistantOptionTypes.NumberList;
                    }
                    return IpcAssistantOptionTypes.TextList;
            }
            // Option types other than number and list fall back to a text list.
            return IpcAssistantOptionTypes.TextList;
        }
    }
}
