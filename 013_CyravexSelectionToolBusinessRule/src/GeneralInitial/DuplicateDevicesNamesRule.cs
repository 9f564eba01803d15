using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    /// <summary>
    /// Rule to check for duplicate device names.
    /// </summary>
    public class DuplicateDevicesNamesRule : PureBaseDeviceRule
    {
        public DuplicateDevicesNamesRule() => this.RuleType = "Error";

        /// <summary>
        /// Checks if all devices in each project have unique names and sets error messages if otherwise.
        /// </summary>
        /// <param name="graph">Graph containing projects</param>
        /// <param name="deviceGraphs">Device graphs layered on top of the graph</param>
        private void CheckDeviceNames(ISolutionGraph graph, IEnumerable<ISolutionGraph> deviceGraphs)
        {
            if (graph == null) return;

            // Names only need to be unique within one project; the same name in two projects is
            // not reported.
            foreach (var project in graph.GetIdentifiables<Project>())
                foreach (var duplicateEntries in graph.GetDirectDevices(project)
                    .GroupBy(device => device.Name)
                    .Where(deviceNameGroup => deviceNameGroup.Count() > 1))
                {
                    this.ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = duplicateEntries.Last(),
                        Rule = this,
                        InvolvedObjects = new object[] {project.Name, duplicateEntries.Key}
                    });

                    // Only the duplicate devices are retracted, unlike the project rule, which
                    // retracts every device of the projects.
                    foreach (var device in duplicateEntries)
                    {
                        this.FactLocator.Retract(device);
                        this.FactLocator.Retract(GetDeviceGraph(device, deviceGraphs));
                    }

                    // This break only leaves the inner loop, so each project can still raise one
                    // violation.
                    break; //Only add one rule constraint violation, otherwise it will spam the error panel
                }
        }
        
        private ISolutionGraph GetDeviceGraph(Device device, IEnumerable<ISolutionGraph> deviceGraphs)
        {
            return null == device ? null : deviceGraphs.FirstOrDefault(deviceGraph => device == GetDevice(deviceGraph));
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var deviceGraphs = GetWhenResultObjects<IEnumerable<ISolutionGraph>>()?.FirstOrDefault();
            // Unlike the project-name rule, a missing list of device graphs skips the check
            // entirely.
            if (deviceGraphs == null) return false;

            var containerSolutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (containerSolutionGraph == null) return false;

            CheckDeviceNames(containerSolutionGraph, deviceGraphs);

            return true;
        }
    }
}
