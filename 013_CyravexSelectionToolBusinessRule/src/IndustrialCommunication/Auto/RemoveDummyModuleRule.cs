/*
 * Clears the order flag on the module whose Mlfb is "Industrial-Ethernet" on
 * CommunicationProcessorPc devices. Unlike the other auto rules here, the work happens in
 * OnDeviceSelected rather than Then. An ordered module of that kind has IsOrder cleared and the
 * device subgraph replaced in the global graph, and a passed fact is inserted for each selected
 * device.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto
{
    public class RemoveDummyModuleRule : BaseDeviceAutoRule
    {
        public RemoveDummyModuleRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "CommunicationProcessorPc" == d.DeviceTypeId);
        }


        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            
            var modules = deviceGraph.GetArticles<Module>(device, false);

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Only the first module with that Mlfb is considered; a missing or unordered one
            // leaves the graph unchanged.
            var module = modules.FirstOrDefault(item => item.Mlfb == "Industrial-Ethernet");
            if(module == null)
            {
                FactLocator.Insert(new RulePassedFact<RemoveDummyModuleRule>(), this);
                return;
            }
            if(!module.IsOrder)
            {
                FactLocator.Insert(new RulePassedFact<RemoveDummyModuleRule>(), this);
                return;
            }

            // Cleared before ReplaceDeviceSubGraph, so the subgraph it receives carries the
            // unordered module.
            module.IsOrder = false;

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);

            // The passed fact is inserted on every path, so a device without an ordered
            // placeholder also opens the completion gate.
            FactLocator.Insert(new RulePassedFact<RemoveDummyModuleRule>(), this);
        }
    }
}
