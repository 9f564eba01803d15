/*
 * Keeps a WinCC runtime device's "order as IPC package" configurator option in step with whether
 * the device has an outgoing AutomationSoftware connection. When scans devices of type WinCCV13,
 * WinCCV14 and WinCCV73. For each device graph, OnDeviceSelected compares the connection with the
 * stored option and records a four-item constraint when the two disagree. Then writes the option
 * as true or false through a new graph path value. The configuration wizard service rebuilds the
 * product definition graph from those values, and the values it returns are stored back on the
 * device. The device's ordered articles are updated from the same graph before the device subgraph
 * is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    ///   Technical dependencies:
    ///  WinCC product and the IPC are linked via ConfigurationControlConnection (E438);
    ///  link=AUTOMATION_SOFTWARE,  type=ITEM_CONNECTION
    ///
    ///  If customer chooses to order WinCC runtime together with IPC,
    ///  container ILSA718 "Order WinCC Runtime as IPC-package" is shown.
    /// </summary>
    public class OrderWinCcRuntimeAsIpcPackageAutoRule : BaseDeviceAutoRule
    {
        #region Constructors

        public OrderWinCcRuntimeAsIpcPackageAutoRule()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets the device's option to true by writing a graph path value whose "Value" property is
        /// the boolean true.
        /// </summary>
        private void AddCheapPackageFlag(ISolutionGraph deviceGraph, Device device)
        {
            KeyValuePair<string, IScalarTypeDictionary<string, object>> newGraphPathValue =
                CreateGraphPathValue(OptionIdForDeviceType(device.DeviceTypeId), "Value", true);
            UpdateGraphPathValuesAndArticles(newGraphPathValue, deviceGraph, device);
        }

        /// <summary>
        /// Drops any existing entry with the same key and appends the new one, so that key appears
        /// only once, at the end. For example, [A, B, C] with a new B' gives [A, C, B'].
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> AddOrReplaceValue(
            KeyValuePair<string, IScalarTypeDictionary<string, object>> newGraphPathValue,
            List<KeyValuePair<string, IScalarTypeDictionary<string, object>>> existingGraphPathValues)
        {
            return existingGraphPathValues.Where(gpv => gpv.Key != newGraphPathValue.Key)
                .Concat(newGraphPathValue.Yield());
        }

        /// <summary>
        /// Turns the element id into a direct node graph path and pairs it with a dictionary
        /// holding one property. That pair is the format the selection extension stores.
        /// </summary>
        private KeyValuePair<string, IScalarTypeDictionary<string, object>> CreateGraphPathValue(string id,
            string propertyName, object propertyValue)
        {
            GraphElement element = new GraphElement {Id = id};
            string graphPath =
                new GraphPathFactory<IXGraph, IXNode, IXEdge>().CreateDirectNodeGraphPath(
                    new GraphElementInstanceId(element));
            ScalarTypeDictionary<string, object>
                graphPathProperties = new ScalarTypeDictionary<string, object> {{propertyName, propertyValue}};
            return new KeyValuePair<string, IScalarTypeDictionary<string, object>>(graphPath, graphPathProperties);
        }

        /// <summary>
        /// Returns true only when three checks all pass. Some stored path key must contain the
        /// option id. A key must match the pattern "Id=" followed by the option id. That entry's
        /// "Value" property must be the string "True".
        /// </summary>
        private bool HasCheapPackagesFlag(ISolutionGraph deviceGraph, Device device)
        {
            List<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathProperties =
                IdentifiableAssociationHelper.GetOrCreateSelectionExtension(deviceGraph, device)
                    .GetGraphPathProperties()
                    .ToList();

            // This quick substring test returns early before the regex is built.
            if (!graphPathProperties.Any(gpv => gpv.Key.Contains(OptionIdForDeviceType(device.DeviceTypeId))))
            {
                return false;
            }

            // The word boundaries around Id keep keys such as "ElementId=" from matching.
            Regex re = new Regex($@"\bId\b={OptionIdForDeviceType(device.DeviceTypeId)}");
            KeyValuePair<string, IScalarTypeDictionary<string, object>>
                configurationControlProperty = graphPathProperties.FirstOrDefault(k => re.IsMatch(k.Key));
            // Empty when the key holds no match for the pattern, and then the option counts as
            // unset.
            if (string.IsNullOrEmpty(re.Match(configurationControlProperty.Key).Value.Split(':').Last()))
            {
                return false;
            }
            object value;
            if (!configurationControlProperty.Value.TryGetValue("Value", out value))
            {
                return false;
            }
            // Only a string equal to bool.TrueString ("True") counts as set. A boxed bool is not a
            // string, so the as-cast gives null and the check returns false.
            return (value as string) == bool.TrueString;
        }

        /// <summary>
        /// Looks at connections in the whole SolutionGraph, not only in the device graph.
        /// </summary>
        private bool HasIpcWinCcRuntimeConnection(Device swDevice)
        {
            return ConnectionHelper.GetDirectOutgoingConnections(SolutionGraph, swDevice)
                .Any(conn => conn.ConnectionType == "AutomationSoftware");
        }

        /// <summary>
        /// For example, a connection without the flag gives missing = true, and a flag without a
        /// connection gives unnecessary = true. When the two agree, no constraint is recorded. The
        /// two flags can never both be true.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            bool hasCheapPackagesFlags = HasCheapPackagesFlag(deviceGraph, device);
            bool hasIpcWinCcRuntimeConnection = HasIpcWinCcRuntimeConnection(device);
            bool isMissingCheapPackagesFlags = hasIpcWinCcRuntimeConnection && !hasCheapPackagesFlags;
            bool hasUnnecessaryCheapPackagesFlag = !hasIpcWinCcRuntimeConnection && hasCheapPackagesFlags;

            if (isMissingCheapPackagesFlags || hasUnnecessaryCheapPackagesFlag)
            {
                // Then reads this array by position: graph, device, missing flag, unnecessary
                // flag.
                WhenResults.Add(new RuleConstraint(new object[]
                {deviceGraph, device, isMissingCheapPackagesFlags, hasUnnecessaryCheapPackagesFlag}, this));
            }
        }

        /// <summary>
        /// WinCCV13 and WinCCV14 map to constants with the same value. Any other type, including
        /// WinCCV73, falls through to the default.
        /// </summary>
        private static string OptionIdForDeviceType(string deviceTypeId)
        {
            switch (deviceTypeId)
            {
                case "WinCCV13":
                    return WinCc_V13_OrderAsPackageWithIpc_Id;
                case "WinCCV14":
                    return WinCc_V14_OrderAsPackageWithIpc_Id;
                default:
                    return WinCc_V73_OrderAsPackageWithIpc_Id;
            }
        }

        private void RemoveCheapPackageFlag(ISolutionGraph deviceGraph, Device device)
        {
            KeyValuePair<string, IScalarTypeDictionary<string, object>> newGraphPathValue =
                CreateGraphPathValue(OptionIdForDeviceType(device.DeviceTypeId), "Value", false);
            UpdateGraphPathValuesAndArticles(newGraphPathValue, deviceGraph, device);
        }

        public override void Then()
        {
            foreach (object[] whenResultArray in GetWhenResultObjects<object[]>())
            {
                // Guards the positional layout written in OnDeviceSelected.
                if (whenResultArray.Length != 4)
                {
                    throw new RuleException(this, "Unexpected array contents");
                }

                ISolutionGraph deviceGraph = whenResultArray[0] as ISolutionGraph;
                Device device = whenResultArray[1] as Device;
                if (device == null || deviceGraph == null)
                {
                    throw new ArgumentNullException("Invalid arguments in WhenResultArray");
                }
                // A non-bool element casts to null, and GetValueOrDefault then treats it as false.
                bool? hasUnnecessaryCheapPackagesFlag = whenResultArray[3] as bool?;
                bool? isMissingCheapPackagesFlags = whenResultArray[2] as bool?;
                if (isMissingCheapPackagesFlags.GetValueOrDefault())
                {
                    AddCheapPackageFlag(deviceGraph, device);
                    IdentifiableAssociationHelper.GetOrCreateSelectionExtension(deviceGraph, device);
                }
                else if (hasUnnecessaryCheapPackagesFlag.GetValueOrDefault())
                {
                    RemoveCheapPackageFlag(deviceGraph, device);
                }

                // Runs for every recorded device, after its option has been updated.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }
            MarkAsDone<OrderWinCcRuntimeAsIpcPackageAutoRule>();
        }

        /// <summary>
        /// Passes the Mlfbs of the articles that the wizard reports as ordered for the rebuilt
        /// product definition graph to the article update helper.
        /// </summary>
        private void UpdateArticles(Device device, IGraphPathValueConfigurationWizardService configurationWizardService,
            IXGraph productDefinitionGraph)
        {
            IEnumerable<string> orderedArticles =
                configurationWizardService.GetOrderedArticles(productDefinitionGraph).Select(art => art.Mlfb);
            Cyravex.Business.SelectionTool.Helper.UpdateArticlesHelper.UpdateArticles(SolutionGraph, ProductService,
                device, orderedArticles);
        }

        /// <summary>
        /// The steps run in order. Stored values are read and the option entry is replaced. The
        /// wizard then builds the product definition graph from those values, and the values it
        /// reads back, not the requested ones, are stored on the extension. Finally, articles are
        /// updated from the same graph, so stored values and articles stay consistent.
        /// </summary>
        private void UpdateGraphPathValuesAndArticles(
            KeyValuePair<string, IScalarTypeDictionary<string, object>> newGraphPathValue, ISolutionGraph deviceGraph,
            Device device)
        {
            IdentifiableAssociation selectionExtension =
                IdentifiableAssociationHelper.GetOrCreateSelectionExtension(deviceGraph, device);
            List<KeyValuePair<string, IScalarTypeDictionary<string, object>>> allGraphPathValues =
                selectionExtension.GetGraphPathProperties().ToList();
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> actualGraphPathValues =
                AddOrReplaceValue(newGraphPathValue, allGraphPathValues);
            IGraphPathValueConfigurationWizardService configurationWizardService =
                ServiceLocator.Current.GetInstance<IGraphPathValueConfigurationWizardService>();
            bool mightUsedResultFromCache;
            IXGraph productDefinitionGraph =
                configurationWizardService.GetProductDefinitionGraphWithGraphPathValues(device,
                    actualGraphPathValues, out mightUsedResultFromCache);
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>>
                actualGraphPathValuesFromConfigurator =
                    configurationWizardService.GetGraphPathValuesFromGraphWithNewProcessor(productDefinitionGraph);
            IdentifiableAssociationHelper.SetGraphPathProperties(selectionExtension, actualGraphPathValuesFromConfigurator);
            UpdateArticles(device, configurationWizardService, productDefinitionGraph);
        }

        public override bool When()
        {
            // The base check must pass before the device scan runs.
            return base.When() && IterateDevices(
                       d => ("WinCCV13" == d.DeviceTypeId) || ("WinCCV14" == d.DeviceTypeId) ||
                            ("WinCCV73" == d.DeviceTypeId));
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Option id used for WinCCV13 devices.
        /// </summary>
        private const string WinCc_V13_OrderAsPackageWithIpc_Id = "HDBJTrazArbhpo9B";

        /// <summary>
        /// Option id used for WinCCV14 devices.
        /// </summary>
        private const string WinCc_V14_OrderAsPackageWithIpc_Id = "HDBJTrazArbhpo9B";

        /// <summary>
        /// Option id used for every other device type.
        /// </summary>
        private const string WinCc_V73_OrderAsPackageWithIpc_Id = "NLGQG45HGWPlkCOo";

        #endregion
    }
}
