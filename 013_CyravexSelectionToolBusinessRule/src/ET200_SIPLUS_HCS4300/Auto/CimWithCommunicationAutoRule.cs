/*
 * For each SIPLUS_HCS4300 device whose racks hold an Interfacemodule, this rule fills rack slot 0
 * with a generated communication module. OnDeviceSelected records a three-item array for each
 * qualifying device: the device graph, the device and its first plugged interface module. Then
 * unpacks these arrays and checks the slot in the global solution graph. If the slot is empty, it
 * adds the module chosen by IsCimRj45Type and passes the device to
 * RuleHelper.ReplaceDeviceSubGraph. It inserts its pass fact, which AllAutoRulesCompletedRule
 * requires, even when no device qualified.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class CimWithCommunicationAutoRule : PureBaseDeviceRule
    {
        public CimWithCommunicationAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph)
            {
                return;
            }

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // Devices with no plugged Interfacemodule add no constraint, so Then never adds a
            // communication module for them.
            var cimModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device, "Interfacemodule", deviceGraph, ProductService);
            
            if (!cimModules.Any())
            {
                return;
            }

            // The array layout (graph, device, module) is the contract that Then relies on through
            // its Length check of 3 and its casts by index.
            WhenResults.Add(
                new RuleConstraint(
                    new object[]
                    {
                        deviceGraph,
                        device,
                        cimModules.FirstOrDefault()
                    },
                    this));
        }

        public override void Then()
        {
            base.Then();

            var whenObjects = GetWhenResultObjects<object[]>();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenObj in whenObjects)
            {
                // The Length and type checks skip any entry that does not match the array built in
                // OnDeviceSelected, so a wrong entry does not cause an exception.
                if (whenObj.Length != 3)
                {
                    continue;
                }

                var whenSolutionGraph = whenObj[0] as ISolutionGraph;
                var whenDevice = whenObj[1] as Device;

                if (null == whenSolutionGraph
                    || null == whenDevice)
                {
                    continue;
                }

                var whenModule = whenObj[2] as Module;

                if (null == whenModule)
                {
                    continue;
                }
                
                // The rack is looked up in the global graph rather than in the device graph, and
                // the result is written to the global graph.
                var whenRack = solutionGraph.GetRacks(whenDevice, false).FirstOrDefault();
                var whenSlot = solutionGraph.GetSlot(whenRack, 0);
                
                var whenSlotModule = solutionGraph.GetModule(whenSlot);

                // An occupied slot 0 is left as it is, so running the rule again does not stack a
                // second communication module.
                if (null != whenSlotModule)
                {
                    continue;
                }

                // The article number depends on the interface module's properties: it is the first
                // string when the module has a Profinet or Ethernet value, and the second string
                // otherwise.
                var articleMlfb = IsCimRj45Type(whenModule)
                    ? "6BK1943-1AA00-0AA0_Communication"
                    : "6BK1943-1BA00-0AA0_Communication";

                var communicationModule = SolutionFactory.CreateModule(articleMlfb);
                solutionGraph.AddArticle(whenSlot, communicationModule);
                
                RuleHelper.ReplaceDeviceSubGraph(whenSolutionGraph, whenDevice, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<CimWithCommunicationAutoRule>(), this);
        }
        
        private bool IsCimRj45Type(IArticle cimModule)
        {
            var profinetValue = ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Profinet");
            var ethernetValue = ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Ethernet");

            // A property counts only when the lookup returns a value that is not marked IsNull.
            // Either property is enough.
            return (profinetValue != null && !profinetValue.IsNull)
                || (ethernetValue != null && !ethernetValue.IsNull);
        }
        
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only devices whose DeviceTypeId is exactly "SIPLUS_HCS4300" are visited, and the
            // comparison is case-sensitive.
            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
