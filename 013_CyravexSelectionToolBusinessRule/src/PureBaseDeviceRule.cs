/*
 * A base rule that fires when the engine holds solution graphs and records them as a When result.
 * Subclasses then call IterateDevices with a predicate, which consumes that result. IterateDevices
 * tests the first device of each graph, passes each matching graph to OnDeviceSelected, and raises
 * DeviceSelectionCompleted once it is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules
{
    public class PureBaseDeviceRule : BaseRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            var graphs = FactLocator.Resolve<ISolutionGraph>(this);
            // With no graphs the rule does not fire, so IterateDevices would find nothing to walk.
            if (!graphs.Any())
                return false;

            this.WhenResults.Add(new RuleConstraint
            {
                Object = graphs,
                Rule = this
            });

            return true;
        }

        protected Device GetDevice(ISolutionGraph deviceGraph)
        {
            if(deviceGraph == null)
                throw new ArgumentNullException("deviceGraph");

            // Only the first Device in a graph is tested. This returns null when the graph has
            // none.
            return deviceGraph.GetIdentifiables<Device>().FirstOrDefault();
        }

        protected bool IterateDevices(Func<Device, bool> predicate)
        {
            var solutionGraphs = this.GetWhenResultObjects<IEnumerable<ISolutionGraph>>().FirstOrDefault();
            if (solutionGraphs == null)
                return false;

            // Dropping the first When result means the stored graphs are walked once per firing.
            this.WhenResults.Remove(this.WhenResults[0]);

            bool result = false;
            foreach (var deviceGraph in solutionGraphs)
            {
                var device = this.GetDevice(deviceGraph);

                // Graphs without a device are skipped silently, and the predicate is never called
                // for them.
                if(device != null && predicate.Invoke(device))
                {
                    this.OnDeviceSelected(deviceGraph);
                    // The result turns true if at least one device matched, yet every graph is
                    // still visited.
                    result = true;
                }
            }

            // The event is raised even when nothing matched, but not when no graphs were stored.
            if (DeviceSelectionCompleted != null)
                DeviceSelectionCompleted();

            return result;
        }

        protected virtual void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
        }

        public event Action DeviceSelectionCompleted;
    }
}
