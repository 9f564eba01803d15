/*
 * This rule removes the PseudoArticle module from SIPLUS_HCS4300 devices when that module does not
 * match the plugged interface module. OnDeviceSelected keeps the PseudoArticle only when an
 * Interfacemodule is present and AreSameInterfaces accepts the pair. In every other case it
 * records the device graph and the device. Then removes the first plugged PseudoArticle from the
 * global graph and passes the device to RuleHelper.ReplaceDeviceSubGraph. The pass fact is always
 * inserted.
 */
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class RemoveCommunicationAutoRule : PureBaseDeviceRule
    {
        public RemoveCommunicationAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// The pair matches only when the interface module has a Profinet property lookup result
        /// that is not null and the pseudo module is the "6BK1943-1AA00-0AA0_Communication"
        /// article.
        /// </summary>
        private bool AreSameInterfaces(IArticle dummyModule, IArticle cimModule)
        {
            var isProfinetInterface = ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Profinet") != null;
            var isDummyModule = dummyModule.Mlfb == "6BK1943-1AA00-0AA0_Communication";

            return isProfinetInterface && isDummyModule;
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
            
            var cimModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device, "Interfacemodule", deviceGraph, ProductService).ToList();
            
            var dummyModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device, "PseudoArticle", deviceGraph, ProductService).ToList().FirstOrDefault();

            // A device without any plugged PseudoArticle has nothing to remove, so no constraint
            // is recorded for it.
            if (null == dummyModule)
            {
                return;
            }

            var cimModule = cimModules.FirstOrDefault();

            // The module is removed when there is no interface module, or when an interface module
            // is present but AreSameInterfaces returns false.
            var notDummyModuleByCim = cimModule != null && AreSameInterfaces(dummyModule, cimModule);
            
            if (notDummyModuleByCim)
            {
                return;
            }
            
            WhenResults.Add(
                new RuleConstraint(
                    new object[]
                    {
                        deviceGraph,
                        device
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
                // This is a two-item array of graph and device, matching the array built in
                // OnDeviceSelected.
                if (whenObj.Length != 2)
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

                // The PseudoArticle is looked up again in the recorded device graph, so the
                // removed module is the first one found at Then time.
                var cimModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                    whenDevice, "PseudoArticle", whenSolutionGraph, ProductService).FirstOrDefault();

                if (null == cimModule)
                {
                    continue;
                }

                // The removal is applied to the global solution graph, not to the device graph.
                solutionGraph.Remove(cimModule, true);
                
                RuleHelper.ReplaceDeviceSubGraph(whenSolutionGraph, whenDevice, this, solutionGraph, FactLocator);
            }
            
            FactLocator.Insert(new RulePassedFact<RemoveCommunicationAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
