/*
 * Removes the pseudo-article module from an HCS4200 device's racks unless it matches the plugged
 * interface module. OnDeviceSelected records a device only when a pseudo article is plugged and
 * either no interface module is plugged or AreSameInterfaces reports no match. Then looks up the
 * pseudo article again, removes it from the global solution graph and calls ReplaceDeviceSubGraph.
 * The passed fact is inserted after the loop in every case.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.Model;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;

    public class RemoveCommunicationAutoRule : PureBaseDeviceRule
    {
        public RemoveCommunicationAutoRule()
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

            // Both lookups cover only modules plugged into the device's racks, filtered by article
            // group.
            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).ToList();
            var dummyModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PseudoArticle", deviceGraph, ProductService).ToList().FirstOrDefault();

            if (null == dummyModule)
            {
                return;
            }

            var cim = interfaceModules.FirstOrDefault();

            // The pseudo article is kept only when an interface module exists and matches. A
            // device with a pseudo article but no interface module has it removed.
            if (cim != null && AreSameInterfaces(dummyModule, cim))
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        /// <summary>
        /// A match holds only when the interface module has a non-null Profinet value and the
        /// pseudo article's MLFB equals the first communication ID used by
        /// CimWithCommunicationAutoRule. Ethernet is not checked here and IsNull is not consulted.
        /// For example, an interface module without Profinet next to that pseudo article gives
        /// false, so the pseudo article is removed.
        /// </summary>
        private bool AreSameInterfaces(IArticle dummyModule, IArticle cimModule)
        {
            return ProductService.GetArticlePropertyValue(cimModule.Mlfb, "Profinet") != null
                   && dummyModule.Mlfb == "6BK1942-1AA00-0AA0_Communication";
        }

        public override void Then()
        {
            base.Then();
            var whenResults = GetWhenResultObjects<object[]>();
            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in whenResults)
            {
                if (whenResult.Length != 2)
                {
                    continue;
                }

                var deviceGraph = whenResult[0] as ISolutionGraph;
                var device = whenResult[1] as Device;
                if (deviceGraph == null || null == device)
                {
                    continue;
                }

                // The pseudo article is looked up again rather than carried in the constraint, so
                // if it is already gone the device is simply skipped.
                var dummyModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PseudoArticle", deviceGraph, ProductService).FirstOrDefault();

                if (null == dummyModule)
                {
                    continue;
                }

                // Only the first pseudo article found for the device is removed.
                graph.Remove(dummyModule, true);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<RemoveCommunicationAutoRule>(), this);
        }

        public override bool When()
        {
            var whenReturn = base.When();            
          
            if (whenReturn == false)
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
