using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    /// <summary>
    /// Rule to check for duplicate project names
    /// </summary>
    public class DuplicateProjectsNamesRule : PureBaseDeviceRule
    {
        public DuplicateProjectsNamesRule() => this.RuleType = "Error";

        /// <summary>
        /// Checks all projects for unique names and writes a rule constraint if duplicate names were found
        /// </summary>
        /// <param name="graph">Graph to check in</param>
        /// <param name="deviceGraphs">Device graphs connected to the graph</param>
        private void CheckProjectsNames(ISolutionGraph graph, IEnumerable<ISolutionGraph> deviceGraphs)
        {
            if (graph == null) return;

            // Names are compared exactly as stored, so names that differ only in case are not
            // treated as duplicates.
            foreach (var duplicateEntries in graph.GetIdentifiables<Project>()
                .GroupBy(project => project.Name)
                .Where(projectNameGroup => projectNameGroup.Count() > 1))
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = duplicateEntries.Last(),
                    Rule = this,
                    InvolvedObjects = new object[] { duplicateEntries.Key}
                });

                // Every device of every project in the group is retracted, together with its
                // device graph, so no device-level rule evaluates them.
                foreach (var device in duplicateEntries.SelectMany(project => graph.GetDirectDevices(project)))
                {
                    this.FactLocator.Retract(device);
                    this.FactLocator.Retract(GetDeviceGraph(device, deviceGraphs));
                }

                break; //Only add one rule constraint violation, otherwise it will spam the error panel
            }
        }

        /// <summary>
        /// Returns null for a null device or when no device graph belongs to the device.
        /// </summary>
        private ISolutionGraph GetDeviceGraph(Device device, IEnumerable<ISolutionGraph> deviceGraphs)
        {
            return null == device ? null : deviceGraphs.FirstOrDefault(deviceGraph => device == GetDevice(deviceGraph));
        }

        public override bool When()
        {
            // A missing list of device graphs becomes an empty one, so the check still runs and
            // only the graph lookups find nothing.
            var deviceGraphList = GetWhenResultObjects<IEnumerable<ISolutionGraph>>()?.FirstOrDefault() ??
                                  new List<ISolutionGraph>();

            var containerSolutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (containerSolutionGraph == null) return false;

            CheckProjectsNames(containerSolutionGraph, deviceGraphList);

            // Returns true whenever the container graph exists, whether or not a duplicate was
            // found.
            return true;
        }
    }
}
