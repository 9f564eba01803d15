/*
 * Queues every selected IoLink device graph. Then applies default device properties from
 * ProductService to each graph's root device and marks the rule done.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        public SetDevicePropertiesAutoRule() {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then() {
            base.Then();
            foreach (var graph in GetWhenResultObjects<ISolutionGraph>())
            {
                // A direct cast throws on an incompatible graph instead of yielding null, so the
                // null check only skips null entries.
                var me = (IGraph) graph;
                if (null == me)
                {
                    continue;
                }

                // The device is taken from the graph's first root node. If that node is missing or
                // is not a Device, the run stops with a RuleException.
                var device = me.RootNodes.FirstOrDefault() as Device;

                if (null == device)
                {
                    throw new RuleException(this, "device is null");
                }
                
                RuleHelper.SetDefaultDeviceProperties(ProductService, device);
            }

            MarkAsDone<SetDevicePropertiesAutoRule>();
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
