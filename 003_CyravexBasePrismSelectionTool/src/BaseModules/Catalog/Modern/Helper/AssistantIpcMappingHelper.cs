/*
 * Maps assistant filter selections onto an IPC product definition graph and returns the resulting
 * configuration as an Mlfb string. PerformAssistantMapping loads the type structure for a device
 * type and copies each selected filter item into it. For a list option, the value with the filter
 * item's name is marked user-selected and its ancestor groups are made visible. A spinner item
 * sets a numeric user value. The internal "MapAssistantToType" flag's default is then set true,
 * the conditioned action processor runs, and the flag's default is reset to false before the
 * selected product type is read.
 */
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Logging;
using Cyravex.Business.ProductDefinition.Services;
using System.Linq;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using IdentifiableAssociation = Cyravex.Business.ProductDefinition.Model.Associations.IdentifiableAssociation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper
{
    public static class AssistantIpcMappingHelper
    {
        /// <summary>
        /// The filter item's "AssistantValueKey" property names the assistant option, and the
        /// item's own Name chooses the list value. If the option is not an OptionList and the item
        /// is not a SpinnerOption, nothing is copied.
        /// </summary>
        private static void CopyFilterItemSelectionToTypeGraph(IBusinessObject filterItem, IProductDefinitionGraph productDefinitionGraph)
        {
            var nameOfFilterSetting = filterItem.GetProperty("AssistantValueKey") as string;
            var optionToEnable = IpcAssistantPropertiesHelper.GetAssistantOption(productDefinitionGraph, nameOfFilterSetting);

            if (optionToEnable is OptionList)
            {
                SetFilterSelectionToListOption(productDefinitionGraph, optionToEnable as OptionList, filterItem.Name);
                return;
            }
            if (filterItem is SpinnerOption)
            {
                SetFilterSelectionToSimpleOption(optionToEnable, filterItem as SpinnerOption);
            }
        }

        private static void CopyFilterSettingsToProductTypeGraph(IEnumerable<IBusinessObject> selectedFilterItems, IProductDefinitionGraph productDefinitionGraph)
        {
            foreach (var filterItem in selectedFilterItems)
            {
                CopyFilterItemSelectionToTypeGraph(filterItem, productDefinitionGraph);
            }
        }

        /// <summary>
        /// Walks from the list option's group up through every parent group until none is left,
        /// setting Visible and DefaultVisible on each, so every ancestor of the option ends up
        /// shown.
        /// </summary>
        private static void EnableVisibilityForParentGroups(IProductDefinitionGraph productDefinitionGraph, OptionList optionList)
        {
            var group = productDefinitionGraph.GetGroup(optionList);
            while (group != null)
            {
                group.DefaultVisible = true;
                group.Visible = true;
                group = productDefinitionGraph.GetParentGroup(group);
            }
        }

        private static IProductDefinitionGraph LoadIpcProductTypeGraphForType(IIpcService ipcService, string deviceTypeId)
        {
            // The `as` cast yields null when the service returns something that is not a product
            // definition graph.
            return ipcService.GetIpcTypeStructure(deviceTypeId, null, true) as IProductDefinitionGraph;
        }

        public static string PerformAssistantMapping(IIpcService ipcService, IEnumerable<IBusinessObject> selectedFilterItems, ILogger logger, IBaseProductService productService, string deviceTypeId)
        {
            var productDefinitionGraph = LoadIpcProductTypeGraphForType(ipcService, deviceTypeId);

            CopyFilterSettingsToProductTypeGraph(selectedFilterItems, productDefinitionGraph);

            // Filters are copied before this step so the processor sees them, and the flag's
            // default is reset afterwards so the graph is not left with mapping enabled.
            ToggleMappingOption(productDefinitionGraph, true);
            PerformMapping(productDefinitionGraph, logger, productService);
            ToggleMappingOption(productDefinitionGraph, false);

            var productType = productDefinitionGraph.GetSelectedProductType();
            return IpcHelper.GetCurrentIpcConfigurationAsMlfb(productDefinitionGraph, productType);
        }

        private static void PerformMapping(IProductDefinitionGraph productDefinitionGraph, ILogger logger, IBaseProductService productService)
        {
            var cap = new ConditionedActionProcessor(productDefinitionGraph, logger, productService);
            cap.Process(null);
        }

        private static void SetFilterSelectionToListOption(IProductDefinitionGraph productDefinitionGraph, OptionList optionList, string nameOfFilterSetting)
        {
            // The list value is matched by exact Name and the first match wins; when no value
            // matches, the filter setting is ignored and the groups keep their visibility.
            var listValueToSelect = productDefinitionGraph.GetOptionValues(optionList).FirstOrDefault(listValue => listValue.Name == nameOfFilterSetting);
            if (listValueToSelect == null)
            {
                return;
            }
            listValueToSelect.UserSelected = true;
            EnableVisibilityForParentGroups(productDefinitionGraph, optionList);
        }

        private static void SetFilterSelectionToSimpleOption(Option option, SpinnerOption filterSetting)
        {
            // Only OptionNumber is accepted. Any other option type throws, and so does a missing
            // option, because null is not an OptionNumber.
            if (!(option is OptionNumber))
            {
                throw new CatalogPresenterException("Unsupported mapping for SpinnerOption: Only OptionNumber is currently handled");
            }
            option.UserValue = (Value)filterSetting.Value;
        }

        private static void ToggleMappingOption(IProductDefinitionGraph productDefinitionGraph, bool setEnabled)
        {
            // The flag is found by the name "MapAssistantToType" plus an identifiable association
            // with no aggregation, defined at Definition level, whose target is the option itself.
            // If no such option exists, this throws; on the enabling call, that happens before the
            // processor runs.
            var optionToEnableMapping = productDefinitionGraph.GetInputElements<OptionBool>()
                .FirstOrDefault(ol => ol.Name == "MapAssistantToType" && ol.Edges.OfType<IdentifiableAssociation>().Any(ed => ed.Aggregation == AggregationType.None && ed.DefinedIn == ProductLevels.Definition && (OptionBool)ed.Target == ol));
            if (optionToEnableMapping == null)
            {
                throw new CatalogPresenterException("Internal Option to enable assistant value mapping not found!");
            }
            optionToEnableMapping.DefaultValue = setEnabled;
        }
    }
}
