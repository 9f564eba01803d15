using System;
using System.Collections.Generic;
using Cyravex.Base.Services;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper
{
    /// <summary>
    /// Helper class for the configuration wizard
    /// </summary>
    internal static class ConfigurationWizardHelper
    {
        /// <summary>
        /// CPU group name
        /// </summary>
        private const string CpuGroupName = "Prozessor";
        //List of Marketing Name for the Cpu groups, which must be liked in the OptionList
        private static readonly string[] CpuMarketingNames = { "Atom", "Celeron", "Pentium", "Core i3", "Core i5", "Core i7", "Xeon E3" };

        /// <summary>
        /// Returns the article for the specified cpu option
        /// </summary>
        /// <param name="ipcService">IpcService</param>
        /// <param name="productDefinitionGraph">ProductDefinitionGraph of the new configuration</param>
        /// <param name="kvp">Cpu type name with the corresponding graph, containing the option values</param>
        private static Article ArticleFromCpuOption(IIpcService ipcService, IProductDefinitionGraph productDefinitionGraph,
                KeyValuePair<string, OptionListValue> kvp)
        {
            // The article carries the mlfb built from the graph with this option value selected,
            // and the marketing group name (e.g. "Core i5") as its display name.
            return new Article(ipcService.GetIpcMlfbWithSelectedListOptionValue(productDefinitionGraph, kvp.Value))
            {
                Name = kvp.Key
            };
        }

        /// <summary>
        /// Returns an enumeration of articles for each cpu option given
        /// </summary>
        /// <param name="ipcService">IpcService</param>
        /// <param name="productDefinitionGraph">ProductDefinitionGraph of the new configuration</param>
        /// <param name="optionValues">Cpu type name with the corresponding graph, containing the option values</param>
        private static IEnumerable<Article> CreateConfigurationsForOptionListValues(IIpcService ipcService,
            IProductDefinitionGraph productDefinitionGraph, Dictionary<string, OptionListValue> optionValues)
        {
            // Deferred: each article, and its mlfb lookup, is built only when the result is
            // enumerated, and again on every further enumeration.
            return optionValues.Select(kvp => ArticleFromCpuOption(ipcService, productDefinitionGraph,kvp));
        }

        /// <summary>
        /// Extracts the cpu group name (e.g. Core i5) from the given listOptionName
        /// </summary>
        /// <param name="listOptionName">Name of the OptionListValue</param>
        /// <returns>Cpu group name</returns>
        private static string ExtractCpuGroupName(string listOptionName)
        {
            // The first entry of CpuMarketingNames contained in the name wins, so array order
            // matters; a value containing no listed name yields null and is filtered out by the
            // caller.
            return CpuMarketingNames.FirstOrDefault(listOptionName.Contains);
        }

        /// <summary>
        /// False when "Active" is missing or not a bool, since PropertyBoolValue accepts only a
        /// boxed bool.
        /// </summary>
        public static bool GetActivStatus(IBusinessObject businessObject)
        {
            return PropertyBoolValue(businessObject, "Active");
        }

        /// <summary>
        /// Creates a list of article configurations from OptionList with the Group "Prozessor"
        /// </summary>
        /// <param name="ipcService">IpcService</param>
        /// <param name="identifiable">Identifiable of an IPC article</param>
        /// <returns>Enumeration of configurations</returns>
        /// <exception cref="CatalogPresenterException">If the CPU OptionList-Option can not be found</exception>
        public static IEnumerable<Article> GetArticlesForCpuConfigurations(IIpcService ipcService,
            string identifiable)
        {
            // The productDefinitionGraph of the ipc.
            IProductDefinitionGraph productDefinitionGraph = ipcService.GetIpcTypeStructure(identifiable, null, true) as IProductDefinitionGraph;
            // A missing graph, product type or CPU group yields an empty sequence, while a missing
            // CPU OptionList further down throws instead.
            if (productDefinitionGraph == null)
            {
                return Enumerable.Empty<Article>();
            }

            // the product type ("Geräteausführungen") group
            Group productType = productDefinitionGraph.GetSelectedProductType();
            if (productType == null)
            {
                return Enumerable.Empty<Article>();
            }

            // the CPU group ("Prozessor") group.
            Group cpuGroup = productDefinitionGraph.GetGroupsFromParent(productType).FirstOrDefault(grp => grp.Name == CpuGroupName);
            if (cpuGroup == null)
            {
                return Enumerable.Empty<Article>();
            }

            // list of all CPU processor options
            OptionList cpuOption = productDefinitionGraph.GetOptionsFromGroup(cpuGroup).OfType<OptionList>().FirstOrDefault();
            if (cpuOption == null)
            {
                // The option list is expected to exist once the "Prozessor" group was found, so
                // its absence is reported as an error.
                throw new CatalogPresenterException("CPU option (OptionList) not found for IPC " + identifiable);
            }
            
            /* Only select the unique option value with the lowest scale rating each and 
             * exclude all entries without a Marketing Group Name. */
            var filteredOptionListValues = productDefinitionGraph.GetOptionListValuesFromOption(cpuOption)
                .Where(IpcAssistentPerformanceCalculationHelper.HasPassMarkRating)
                .Where(opt => !string.IsNullOrEmpty(ExtractCpuGroupName(opt.Value))).DistinctBy(opt => ExtractCpuGroupName(opt.Value))
                .ToDictionary(opt => ExtractCpuGroupName(opt.Value), opt => opt);

            // Values without a PassMarkRating or without a known group name are dropped, and
            // DistinctBy keeps the first value per group name in graph order. That keeps the
            // dictionary keys unique, so ToDictionary cannot throw on duplicates.
            return CreateConfigurationsForOptionListValues(ipcService, productDefinitionGraph, filteredOptionListValues);
        }

        public static bool GetHiddenStatus(IBusinessObject businessObject)
        {
            return PropertyBoolValue(businessObject, "IsHidden");
        }

        public static string GetIconType(IBusinessObject businessObject)
        {
            return PropertyStringValue(businessObject, "IconType");
        }

        /// <summary>
        /// The raw object is returned because its type differs between subclasses of the business
        /// object.
        /// </summary>
        public static object GetOptionDefaultValue(IBusinessObject businessObject)
        {
            // Don't use the PropertyXXXXValue(..) due the different return types depending of
            // the child class of the business object.
            return businessObject.GetProperty("DefaultValue");
        }

        public static string GetOptionValue(IBusinessObject businessObject)
        {
            return PropertyStringValue(businessObject, "Value");            
        }

        public static bool GetSelectedStatus(IBusinessObject businessObject)
        {
            return PropertyBoolValue(businessObject, "Selected");
        }

        public static string GetSelectionMode(IBusinessObject businessObject)
        {
            return PropertyStringValue(businessObject, "SelectionMode");
        }

        public static string GetStatus(IBusinessObject businessObject)
        {
            // Throws if "Status" is missing, unlike the Property*Value helpers, which fall back to
            // a default.
            return businessObject.GetProperty("Status").ToString();
        }

        public static bool GetVisibleStatus(IBusinessObject businessObject)
        {
            return PropertyBoolValue(businessObject, "Visible");
        }

        /// <summary>
        /// Read a boolean property from a BusinessObject (BusinessObject)
        /// </summary>
        /// <param name="businessObject">BusinessObject (BusinessObject)</param>
        /// <param name="propertyKey">Name of the property</param>
        /// <returns>
        /// Boolean property
        /// true if parsing succeded
        /// false if parsing failed
        /// </returns>
        public static bool PropertyBoolValue(IBusinessObject businessObject, string propertyKey)
        {
            // A null object and a null or empty key both throw; a missing property does not throw
            // and reads as false.
            if (businessObject == null)
            {
                throw new ArgumentNullException("businessObject");
            }
            if (string.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey");
            }
            object value = businessObject.GetProperty(propertyKey);
            // Only a boxed bool counts; a string "True" or any other type gives false.
            return value is bool && (bool)value;
        }

        public static double PropertyDoubleValue(IBusinessObject businessObject, string propertyKey)
        {
            if (businessObject == null)
            {
                throw new ArgumentNullException("businessObject");
            }
            if (string.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey");
            }
            double? property = businessObject.GetProperty(propertyKey) as double?;
            // Only a boxed double counts; an int, a string or a missing value gives 0.
            return !property.HasValue ? 0 : property.GetValueOrDefault();
        }

        public static string PropertyStringValue(IBusinessObject businessObject, string propertyKey)
        {
            if (businessObject == null)
            {
                throw new ArgumentNullException("businessObject");
            }
            if (string.IsNullOrEmpty(propertyKey))
            {
                throw new ArgumentNullException("propertyKey");
            }
            // A missing or null property reads as an empty string, never null.
            return businessObject.GetProperty(propertyKey)?.ToString() ?? string.Empty;
        }
    }
}
