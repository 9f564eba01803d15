using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// A rack that is not ordered (IsOrder false) proposes no order quantity: its
    /// ProposedOrderQuantity is set to 0.
    /// </summary>
    public class OrderQuantityRackAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var racks = deviceGraph.GetRacks(device).Where(rack => !rack.IsOrder && 0 != rack.ProposedOrderQuantity).ToList();
            if (racks.Any())
            {
                WhenResults.Add(new RuleConstraint(new Tuple<ISolutionGraph, Device>(deviceGraph, device), this) { InvolvedObjects = racks.ToArray<object>() });
            }
        }

        public override void Then()
        {
            base.Then();

            foreach (var result in WhenResults.Where(r => r.Object is Tuple<ISolutionGraph, Device>).ToList())
            {
                var tuple = (Tuple<ISolutionGraph, Device>)result.Object;
                foreach (var rack in result.InvolvedObjects.OfType<Rack>())
                {
                    rack.ProposedOrderQuantity = 0;
                }

                RuleHelper.ReplaceDeviceSubGraph(tuple.Item1, tuple.Item2, this, SolutionGraph, FactLocator);
            }

            MarkAsDone<OrderQuantityRackAutoRule>();
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => true);
        }
    }
}
