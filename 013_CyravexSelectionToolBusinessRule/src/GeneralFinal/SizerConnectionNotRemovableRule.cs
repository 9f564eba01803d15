/*
 * Stops a sizer project device from being cut off from its project. When walks the "Sizer"
 * connections that the change tracking service reports as changed, keeps those that no longer
 * exist in the graph while both their ends still do, and records one constraint per device. Then
 * copies each constraint into a violation.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ComponentModel;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Reports an error when the "Sizer" connection between a sizer project device and its project
    /// of sizer devices was removed in the current transaction while both still exist.
    /// </summary>
    public class SizerConnectionNotRemovableRule : BaseRule
    {
        public SizerConnectionNotRemovableRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Resolved from the fact locator on every read, not cached.
        /// </summary>
        protected IChangeTrackingService ChangeTrackingService => FactLocator.ResolveGlobal<IChangeTrackingService>();

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            foreach (var connection in RuleHelper.GetChangedConnections(ChangeTrackingService, "Sizer").Distinct().ToList())
            {
                var device = connection.Source as Device;
                var project = connection.Target as Project;
                // Skips a connection that still exists, one whose ends aren't a device and a
                // project, and one whose device or project is gone. So deleting the device itself
                // raises nothing, while deleting only the link raises an error.
                if (SolutionGraph.ExistsIdentifiableAssociation(connection) || null == device || null == project
                    || !SolutionGraph.ExistsIdentifiable(device) || !SolutionGraph.ExistsIdentifiable(project))
                {
                    continue;
                }

                WhenResults.Add(new RuleConstraint(device, this) { InvolvedObjects = new object[] { device.Name, project.Name } });
            }

            return WhenResults.Any();
        }

        public override void Then()
        {
            base.Then();

            foreach (var result in WhenResults.ToList())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(result.Object, this) { InvolvedObjects = result.InvolvedObjects });
            }
        }
    }
}
