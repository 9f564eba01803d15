/*
 * Static helpers for the IPC configuration wizard that read and write the product-definition
 * graph. They build one Article per CPU family from the graph's processor option list. They drop
 * device types flagged as hidden. They collect the applied filter options from the category group
 * view models and mark which groups have selections. They also work out the starting MLFB for a
 * device type, which applies the selected filters when there are any. The IPC calls go through the
 * static ServiceHelper.IpcService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Units;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea;
using Cyravex.Business.Model;
using Cyravex.Business.Services;

namespace Cyravex.Product.ConfigurationWizardAssistent.Core
{
    public static class ConfigurationWizardAssistentHelper
    {
        /// <summary>
        /// Compared with == against each group's Name, so the match is exact and case-sensitive.
        /// </summary>
        private const string CpuGroupName = "Prozessor";

        /// <summary>
        /// ExtractCpuGroupName returns the first entry contained in an option's text, so order
        /// decides ties; for example "Intel Core i5-6500" yields "Core i5".
        /// </summary>
        public static readonly string[] CpuMarketingNames = new[] { "Atom", "Celeron", "Pentium", "Core i3", "Core i5", "Core i7", "Xeon E3" };

        /// <summary>
        /// The article's MLFB is the one the IPC service reports with this list value selected, and
        /// its Name is the family key.
        /// </summary>
        private static Article ArticleFromCpuOption(IProductDefinitionGraph productDefinitionGraph, KeyValuePair<string, OptionListValue> kvp)
        {
            return new Article(ServiceHelper.IpcService.GetIpcMlfbWithSelectedListOptionValue(productDefinitionGraph, kvp.Value)) { Name = kvp.Key };
        }

        private static IEnumerable<Article> CreateConfigurationsForOptionListValues(IProductDefinitionGraph productDefinitionGraph,
            Dictionary<string, OptionListValue> optionValues)
        {
            // Select is deferred, so the IPC calls run only when the result is enumerated, and
            // again on each new enumeration.
            return optionValues.Select(kvp => ArticleFromCpuOption(productDefinitionGraph, kvp));
        }

        private static string ExtractCpuGroupName(string listOptionName)
        {
            // Uses case-sensitive substring matching; gives null when no family name occurs, which
            // the caller filters out.
            return CpuMarketingNames.FirstOrDefault(name => listOptionName.Contains(name));
        }

        /// <summary>
        /// Yields an empty sequence when the graph, the selected product type or the processor
        /// group is missing, but throws when that group has no OptionList.
        /// </summary>
        public static IEnumerable<Article> GetArticlesForCpuConfigurations(IConfigurationWizardService configurationWizardService,
            string identifiable)
        {

            // The "as" cast turns a result that is not a graph into null, which is then handled as
            // missing.
            IProductDefinitionGraph productDefinitionGraph = ServiceHelper.IpcService.GetIpcTypeStructure(identifiable, null, true) as IProductDefinitionGraph;

            if (productDefinitionGraph == null)
            {
                return Enumerable.Empty<Article>();
            }
            Group group = productDefinitionGraph.GetSelectedProductType();
            if (@group == null)
            {
                return Enumerable.Empty<Article>();
            }

            // Find Group of Cpu (Prozessor)
            var parentGroup = productDefinitionGraph.GetGroupsFromParent(@group).FirstOrDefault(grp => grp.Name == CpuGroupName);
            if (parentGroup == null)
            {
                return Enumerable.Empty<Article>();
            }

            // Find CPU-OptionList
            OptionList cpuOptionList = productDefinitionGraph.GetOptionsFromGroup(parentGroup).OfType<OptionList>().FirstOrDefault();
            if (cpuOptionList == null)
            {
                throw new ConfigurationWizardAssistentException("CPU option (OptionList) not found for IPC " + identifiable);
            }

            // Filter list for ListOption with PassMark rating 
            var fastestListOptionsWithMarketingName = productDefinitionGraph.GetOptionListValuesFromOption(cpuOptionList)
                .Where(IpcAssistentPerformanceCalculationHelper.HasPassMarkRating)
                .Where(opt => !string.IsNullOrEmpty(ExtractCpuGroupName(opt.Value)))
                .DistinctBy(opt => ExtractCpuGroupName(opt.Value))
                .ToDictionary(opt => ExtractCpuGroupName(opt.Value), opt => opt);

            // DistinctBy keeps one value per family, so ToDictionary never meets a duplicate key;
            // each article is named after its family.
            return CreateConfigurationsForOptionListValues(productDefinitionGraph, fastestListOptionsWithMarketingName);
        }

        /// <summary>
        /// A lazy iterator that looks up the flag once per device type, by Name. A type is dropped
        /// only when the flag is present and reads true; a missing value keeps it.
        /// </summary>
        public static IEnumerable<IBusinessObject> GetDeviceTypesFilterByHideInAssistant(IProductService productService, IEnumerable<IBusinessObject> deviceTypes)
        {
            foreach (IBusinessObject deviceType in deviceTypes)
            {
                ValueWithUnit interestValueWithUnit = productService.GetArticlePropertyValue(deviceType.Name, "HideDeviceTypeInAssistent");
                if (interestValueWithUnit.IsNull)
                {
                    yield return deviceType;
                }
                else if (!interestValueWithUnit.AsBool())
                {
                    yield return deviceType;
                }
            }
        }

        /// <summary>
        /// Walks only two levels, root groups and their direct subgroups. It skips options whose
        /// Value is null; an empty string still counts as applied.
        /// </summary>
        public static IEnumerable<SelectionOption> GetFilterItems(IEnumerable<GroupViewModel> rootCategoryGroupViewModels)
        {
            List<SelectionOption> selectionOptions = new List<SelectionOption>();
            foreach (GroupViewModel rootCategoryGroupViewModel in rootCategoryGroupViewModels)
            {
                foreach (GroupViewModel subCategoryGroupViewModel in rootCategoryGroupViewModel.SubGroups)
                {
                    if (subCategoryGroupViewModel.SelectionOptionList != null)
                    {
                        var selectionOptionViewModels =
                            subCategoryGroupViewModel.SelectionOptionList.Where(
                                selectionOption => selectionOption.Value != null);
                        selectionOptions.AddRange(
                                selectionOptionViewModels.Select(selectionOptionViewModelApplied => selectionOptionViewModelApplied.Option));
                    }
                }
            }
            return selectionOptions;
        }

        /// <summary>
        /// Throws if the graph is null, and First throws if no product-type group has Name equal to
        /// deviceTypeId. With no filter items the base MLFB is returned as is. Otherwise list
        /// values are selected in the graph for that base MLFB before the assistant mapping
        /// produces the result.
        /// </summary>
        public static string GetInitialIpcArticleMlfb(string deviceTypeId, IProductDefinitionGraph productDefinitionGraph,
            IEnumerable<IBusinessObject> selectedFilterItems, ILogger logger, IBaseProductService productService)
        {
            if (productDefinitionGraph == null)
            {
                throw new ConfigurationWizardAssistentException("productDefinitionGraph not an IProductDefinitionGraph instance");
            }
            Group selectedDeviceType = productDefinitionGraph.GetInputElements<Group>().First(group => @group.ProductType && group.Name == deviceTypeId);
            string baseMlfb = IpcHelper.GetBaseMlfb(productDefinitionGraph, selectedDeviceType);
            if (!selectedFilterItems.Any())
            {
                return baseMlfb;
            }
            // Select a Basemlfb (stepplate) for the configuration
            Business.ProductDefinition.Helper.Ipc.IpcQueries.SelectListValuesForMlfbConfiguration(productDefinitionGraph, selectedDeviceType, baseMlfb);
            return AssistantIpcMappingHelper.PerformAssistantMapping(ServiceHelper.IpcService, selectedFilterItems, logger, productService, deviceTypeId);
        }

        /// <summary>
        /// Prefers the AssistantValueKey property and falls back to SelectionTypeId when the key is
        /// missing, empty or not a string, since "as string" yields null.
        /// </summary>
        public static Option GetOptionFromFilterSetting(SelectionOption selectionOption, IProductDefinitionGraph productDefinitionGraph)
        {
            string ipcAssistantValueKey = selectionOption.GetProperty("AssistantValueKey") as string;
            string ipcType = string.IsNullOrEmpty(ipcAssistantValueKey)
                ? selectionOption.GetProperty("SelectionTypeId") as string
                : ipcAssistantValueKey;
            return IpcAssistantPropertiesHelper.GetAssistantOption(productDefinitionGraph, ipcType);
        }

        /// <summary>
        /// A boolean option counts only when Value equals "True" exactly, as produced by
        /// true.ToString(). A spinner counts when Value is non-null. Any other option type always
        /// counts, even with a null Value.
        /// </summary>
        public static bool OptionHasValue(SelectionOptionViewModel selectionOption)
        {
            // BooleanOption true as value 
            if (selectionOption.Option is BooleanOption)
            {
                if (selectionOption.Value != true.ToString())
                {
                    return false;
                }
            }
            // Value of SpinnerOption is not set
            else if (selectionOption.Option is SpinnerOption)
            {
                if (selectionOption.Value == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Subgroups are updated first because each root's flag is derived from its subgroups'
        /// flags. Groups with a null or empty option list, or with no subgroups, keep their
        /// previous OptionsSelected.
        /// </summary>
        public static void SetOptionsSelected(ObservableCollection<GroupViewModel> rootGroupViewModels)
        {
            foreach (GroupViewModel subGroup in rootGroupViewModels.SelectMany(rootCategory => rootCategory.SubGroups))
            {
                if (subGroup.SelectionOptionList != null && subGroup.SelectionOptionList.Any())
                {
                    subGroup.OptionsSelected = subGroup.SelectionOptionList.Any(OptionHasValue);
                }
            }
            foreach (GroupViewModel rootGroup in rootGroupViewModels)
            {
                if (rootGroup.SubGroups != null && rootGroup.SubGroups.Any())
                {
                    rootGroup.OptionsSelected = rootGroup.SubGroups.Any(subGroup => subGroup.OptionsSelected);
                }
            }
        }
    }
}
