using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Removes every IO-Link device connection whose source article no longer has an IO-Link
    /// interface, for example after the master module was exchanged for another article.
    /// </summary>
    public class DeleteOrphanedIoLinkConnectionAutoRule : BaseRule
    {
        public DeleteOrphanedIoLinkConnectionAutoRule()
        {
            RuleType = "Auto";
        }

        private bool IsOrphaned(Connection connection)
        {
            var master = connection.Source as Article;
            return null != master
                   && !NetworkHelper.GetNetworkInterfaces(SolutionGraph, master).Any(ni => NetworkTypes.IoLink == ni.NetworkType);
        }

        public override void Then()
        {
            base.Then();

            foreach (var connection in SolutionGraph.GetConnections("IoLinkDevice").Where(IsOrphaned).ToList())
            {
                SolutionGraph.Remove(connection);
            }

            MarkAsDone<DeleteOrphanedIoLinkConnectionAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
