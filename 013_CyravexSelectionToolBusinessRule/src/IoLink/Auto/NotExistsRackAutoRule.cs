/*
 * Ensures each selected IoLink device has a rack. OnDeviceSelected queues every matching device
 * graph. Then creates a rack for each device that lacks one and replaces that device's subgraph.
 * It then inserts a RackExistsFact and marks the rule done, which
 * ChangeSlotCountByFirstModuleAutoRule waits for.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public NotExistsRackAutoRule() {
            RuleType = "Auto";
        }

        private void CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            // The first rack Mlfb listed for the device type is used. FirstOrDefault gives null
            // when the list is empty.
            var rackMlfb = Mlfbs.GetRacksForDeviceType(device.DeviceTypeId, ProductService).FirstOrDefault();
            var rack = solutionGraph.CreateRack(device, rackMlfb);

            rack.ProposedOrderQuantity = 0;
            rack.IsOrder = false;
            rack.Properties.Add("RackLength", "Auto");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Every device is queued without any checks, and the rack test happens in Then.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var graph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(graph);

                var rack = graph.GetRacks(device).FirstOrDefault();
                if (null != rack)
                {
                    continue;
                }
                
                // The rack is created on the global solution graph, and the device subgraph is
                // then replaced so the queued graph reflects it.
                CreateNewRack(SolutionGraph, device);
                RuleHelper.ReplaceDeviceSubGraph(graph, device, this, SolutionGraph, FactLocator);
            }

            // The fact is inserted once per Then call, even when no rack was created.
            FactLocator.Insert(new RackExistsFact(), this);

            MarkAsDone<NotExistsRackAutoRule>();
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
