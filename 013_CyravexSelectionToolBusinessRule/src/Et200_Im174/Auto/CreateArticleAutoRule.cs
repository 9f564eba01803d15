/*
 * Adds the basic module to each Im174 device that has no modules yet. When() selects matching
 * devices, and OnDeviceSelected skips devices that already hold a module, recording each remaining
 * one as a two-element array of graph and device. Then() unpacks these arrays, looks up the device
 * type's BasicMlfb property, attaches a new module and replaces the device subgraph. MarkAsDone is
 * called at the end even if nothing was created.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200_Im174.Auto
{
    public class CreateArticleAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // A device that already holds any module gets no new one.
            if (deviceGraph.GetModules(device).Any())
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            var results = GetWhenResultObjects<object[]>();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var data in results)
            {
                // Entries that are not exactly a graph and device pair are skipped.
                if (data.Length != 2)
                {
                    continue;
                }

                var deviceGraph = data[0] as ISolutionGraph;
                var device = data[1] as Device;

                if (null == deviceGraph || null == device)
                {
                    continue;
                }

                var im174Mlfb = ProductService.GetArticlePropertyValue(device.DeviceTypeId, "BasicMlfb");
                // Device types without a BasicMlfb value are skipped silently.
                if (im174Mlfb.IsNull)
                {
                    continue;
                }

                var newIm174 = SolutionFactory.CreateModule(im174Mlfb.AsString());
                // The new module takes over the device's IsOrder flag, and its network interfaces
                // and ports are set only after it is added to the graph.
                newIm174.IsOrder = device.IsOrder;
                solutionGraph.AddArticle(device, new Article[] {newIm174});
                newIm174.SetNetworkInterfacesAndPortsToArticle(solutionGraph, ProductService);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            MarkAsDone<CreateArticleAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "Im174" == d.DeviceTypeId);
        }
    }
}
