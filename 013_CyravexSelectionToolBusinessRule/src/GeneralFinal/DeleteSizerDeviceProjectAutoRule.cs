using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// When a sizer project device was removed in the current transaction, its "Sizer" connection
    /// went with it; the project of sizer devices that the connection led to is removed as well.
    /// </summary>
    public class DeleteSizerDeviceProjectAutoRule : BaseRule
    {
        public DeleteSizerDeviceProjectAutoRule()
        {
            RuleType = "Auto";
        }

        protected IChangeTrackingService ChangeTrackingService => FactLocator.ResolveGlobal<IChangeTrackingService>();

        private IEnumerable<Project> GetOrphanedSizerProjects()
        {
            return RuleHelper.GetChangedConnections(ChangeTrackingService, "Sizer")
                .Where(connection => !SolutionGraph.ExistsIdentifiableAssociation(connection))
                .Where(connection => connection.Source is Device && !SolutionGraph.ExistsIdentifiable((Device)connection.Source))
                .Select(connection => connection.Target as Project)
                .Where(project => null != project && SolutionGraph.ExistsIdentifiable(project))
                .Distinct();
        }

        public override void Then()
        {
            base.Then();

            SolutionGraph.Remove(GetOrphanedSizerProjects().ToList());
            MarkAsDone<DeleteSizerDeviceProjectAutoRule>();
        }

        public override bool When()
        {
            return base.When() && GetOrphanedSizerProjects().Any();
        }
    }
}
