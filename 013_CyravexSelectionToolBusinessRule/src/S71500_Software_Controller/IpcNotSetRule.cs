/*
 * Reports S7_1500_Software_Controller devices whose stored user selections do not name an IPC
 * device that exists in the global solution graph. When runs the base check and then filters
 * devices by type through IterateDevices. For a selected device graph, OnDeviceSelected queues a
 * {deviceGraph, device} pair as a when-result if the selection is absent, empty or unresolved.
 * Then reads each pair back and turns it into an info-level constraint violation on that device.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller
{
    public class IpcNotSetRule : BaseDeviceRule, IAcknowledgebalRule
    {
        public IpcNotSetRule()
        {
            RuleType = "Info";
        }

        /// <summary>
        /// User-selection key whose value is expected to be the identifier of an existing IPC
        /// device.
        /// </summary>
        private const string ExistingIpcOptionName = "SoftwareControllerConfigurator.MainPage.ExistingIpc";

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            
            var device = GetDevice(deviceGraph);
            if (device == null) return;

            // The fallback selector supplies no defaults. If no entry has this key, FirstOrDefault
            // returns a default KeyValuePair whose Value is null, so the emptiness check below
            // treats it as not set.
            var existingConfigurationSelection = UserSelectionPersistenceHelper.GetUserSelections(device, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections")
                .FirstOrDefault(item => item.Key == ExistingIpcOptionName);

            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Only a selection that resolves to a Device in the global graph suppresses the info.
            // A stale identifier still falls through and queues the pair.
            if (!string.IsNullOrEmpty(existingConfigurationSelection.Value))
            {
                var existingIpc = graph.GetIdentifiable<Device>(existingConfigurationSelection.Value);
                if (existingIpc != null)
                    return;
            }

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            base.Then();

            var ruleConstraints = GetWhenResultObjects<object[]>();
            foreach (var item in ruleConstraints)
            {
                // Only the two-element shape added by OnDeviceSelected is processed. Any other
                // entry is skipped.
                if (item.Length != 2) continue;

                var deviceGraph = item[0] as ISolutionGraph;
                var device = item[1] as Device;

                if (null == deviceGraph || null == device)
                {
                    continue;
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Parent = device,
                    Object = device,
                    InvolvedObjects = new object[] { device },
                    Rule = this
                });
            }
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }

            return IterateDevices(d => "S7_1500_Software_Controller" == d.DeviceTypeId);
        }
    }
}
