using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Clears the logical, physical and 24 V DC network positions of every device that carries a
    /// networking group id, so <see cref="PlacementAutoRule"/> places these devices anew.
    /// </summary>
    public class ResetDeviceLocationAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(GetDevice(deviceGraph), deviceGraph), this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var tuple in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>().ToList())
            {
                var device = tuple.Item1;
                foreach (var placement in new[] { device.LogicalNetworkProperties, device.PhysicalNetworkProperties, device.Dc24VoltProperties })
                {
                    Reset(placement);
                }
                RuleHelper.ReplaceDeviceSubGraph(tuple.Item2, device, this, SolutionGraph, FactLocator);
            }
        }

        public override bool When()
        {
            // Marked done in any case: PlacementAutoRule waits for this rule.
            var result = base.When() && IterateDevices(d => d.GetProperty(DeviceProperties.Keys.NetworkingGroupId) != null);
            MarkAsDone<ResetDeviceLocationAutoRule>();
            return result;
        }

        private static void Reset(NetworkPlacement placement)
        {
            placement.X = null;
            placement.Y = null;
            placement.Placement = null;
        }
    }
}
