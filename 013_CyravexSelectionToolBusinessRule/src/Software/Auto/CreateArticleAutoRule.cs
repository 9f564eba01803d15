/*
 * Gives every development-kit device that has no module a basic module. When records a [graph,
 * device] pair for each such device. Then reads the pairs back and looks up the device type's
 * BasicMlfb property. It creates a module from that value, adds it under the device in the global
 * root graph, clears ConfigurationIncomplete and replaces the device subgraph. Finally it marks
 * the rule done.
 */
namespace Cyravex.SelectionTool.Business.Rules.Software.Auto {
    using Cyravex.Rule;
    using Cyravex.Business.SelectionTool.Model;
    using System;
    using System.Linq;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.ServiceLocation;

    public class CreateArticleAutoRule : BaseDeviceAutoRule {
        
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var device = this.GetDevice(deviceGraph);
            if (null == device) {
                return;
            }
            // A device that already has a module is left alone, so the rule never adds a second
            // basic module.
            if (deviceGraph.GetModules(device).Any()) {
                return;
            }
            // Then expects exactly this layout: the graph at index 0 and the device at index 1.
            this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }
        public override void Then() {
            const string MlfbKey = "BasicMlfb";
            var results = this.GetWhenResultObjects<object[]>();
            // The module is added to the globally resolved root graph, not to the per-device
            // graph. ReplaceDeviceSubGraph then receives both graphs.
            var root = this.FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var result in results) {
                // An entry without exactly two items, or with items of the wrong types, is skipped
                // rather than raising an error.
                if (result.Length != 2) {
                    continue;
                }
                var deviceGraph = result[0] as ISolutionGraph;
                var device = result[1] as Device;
                if (deviceGraph == null || device == null) {
                    continue;
                }
                // The property is looked up by DeviceTypeId. A type without BasicMlfb is skipped,
                // and that device stays without a module.
                var basicMlfb = this.ProductService.GetArticlePropertyValue(device.DeviceTypeId, MlfbKey);
                if (basicMlfb.IsNull) {
                    continue;
                }
                var module = SolutionFactory.CreateModule(basicMlfb.AsString());
                // The new module copies the device's IsOrder value.
                module.IsOrder = device.IsOrder;
                root.AddArticle(device, module);
                device.SetProperty("ConfigurationIncomplete", false, true);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, root, this.FactLocator);
            }
            // This runs even when no results were recorded or all were skipped, so the Software
            // AllAutoRulesCompletedRule is not blocked.
            this.MarkAsDone<CreateArticleAutoRule>();
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            // Contains checks for exact matches against the three type IDs. The array is rebuilt
            // on every call of the predicate.
            if (!this.IterateDevices(d => new [] { "OpenDevelopmentKit", "OpenDevelopmentKitTarget", "OpenDevelopmentKitTargetBundle" }.Contains(d.DeviceTypeId))) {
                return false;
            }
            return true;
        }
    }
}
