/*
 * Removes the pseudo-article module from each rack of an HCS4200 device that also holds an
 * interface module. The work happens directly in OnDeviceSelected rather than in Then, and no
 * WhenResults are added, so Then is the inherited one. For each rack, the method looks for both
 * kinds of module among the plugged modules and removes the pseudo article from the global
 * solution graph. If any rack changed, it replaces the device subgraph once, then inserts the
 * passed fact.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule.Fact;

    public class RemoveSingleCommunicationModuleAutoRule : PureBaseDeviceRule
    {
        public RemoveSingleCommunicationModuleAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false);
            var result = false;
            foreach (var rack in racks)
            {
                // Plugged modules are read from the device graph, while removal happens in the
                // global graph.
                var plugedModules = RackHelper.GetPluggedModules(deviceGraph, rack);
                if (!plugedModules.Any())
                {
                    continue;
                }

                // The interface module only has to be present; its value is not used further.
                var plugedTouchPanelModule = 
                    plugedModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"));
                if (null == plugedTouchPanelModule)
                {
                    continue;
                }

                var plugedDummyModule =
                    plugedModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "PseudoArticle"));

                if (null == plugedDummyModule)
                {
                    continue;
                }

                // Only the first pseudo article in each rack is removed. Racks without an
                // interface module keep theirs.
                graph.Remove(plugedDummyModule, true);
                // The result flag only records that some rack changed, so the subgraph is replaced
                // once after the loop instead of once per rack.
                if(false == result)
                {
                    result = true;
                }                       
            }

            if(result)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
            } 

            // Inserted even when no rack changed, but not when the graph or device is null,
            // because those cases return earlier.
            FactLocator.Insert(new RulePassedFact<RemoveSingleCommunicationModuleAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
