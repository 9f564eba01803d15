/*
 * Turns the device facts into per-device subgraph facts. When stores the whole resolved device
 * collection as its single when-result. Then builds one subgraph per device from the global
 * graph's outgoing edges and inserts each one into the fact locator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Concurrent;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    /// <summary>
    /// This rule creates base solution graphs for every device in the solution graph.
    /// </summary>
    public class CreateDeviceGraphRule : Rule.Rule
    {
        public override void Then()
        {
            var graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();
            if (graph == null) return;

            // WhenResults[0] holds the collection added in When; anything else ends the rule
            // without inserting facts.
            if (!(this.WhenResults[0].Object is IEnumerable<Device> deviceList)) return;
            var resultSet = new ConcurrentList<ISolutionGraph>();
            // Subgraphs are built in parallel, so the concurrent list collects them, and its order
            // need not match the device order.
            Parallel.ForEach(deviceList, device =>
            {
                var subGraph = graph.CreateSubGraphFromOutgoingEdges(device);
                resultSet.Add(subGraph);
            });

            // Insertion into the fact locator happens only after all subgraphs are built, one at a
            // time on the calling thread.
            foreach (var subGraph in resultSet)
            {
                this.FactLocator.Insert(subGraph, this);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var deviceList = this.FactLocator.Resolve<Device>(this);
            if (!deviceList.Any())
            {
                return false;
            }

            this.WhenResults.Add(new Rule.RuleConstraint { Object = deviceList, Rule = this });

            return true;
        }
    }
}
