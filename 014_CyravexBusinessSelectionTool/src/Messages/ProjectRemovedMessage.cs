/*
 * Announces one removed project, stored as the only identifiable and returned by casting the first
 * entry.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class ProjectRemovedMessage : IdentifiableRemovedMessage
    {
        public ProjectRemovedMessage(object sender, Project project)
            : base(sender, project)
        {
        }

        /// <summary>
        /// as yields null if the first entry is not a Project.
        /// </summary>
        public Project Project => Identifiables.First() as Project;
    }
}
