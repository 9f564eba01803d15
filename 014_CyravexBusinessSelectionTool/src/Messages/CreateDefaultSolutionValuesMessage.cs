/*
 * Request to create default solution values, either with no payload or tied to one identifiable,
 * which Project reads back.
 */
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class CreateDefaultSolutionValuesMessage : IdentifiableMessage
    {
        /// <summary>
        /// The cast selects the single-identifiable base constructor for the null argument.
        /// </summary>
        public CreateDefaultSolutionValuesMessage(object sender): base(sender, (IIdentifiable<string>)null)
        {
        }

        public CreateDefaultSolutionValuesMessage(object sender, IIdentifiable<string> identifiable)
            : base(sender, identifiable)
        {
        }

        /// <summary>
        /// as yields null when the first entry is not a Project.
        /// </summary>
        public Project Project => Identifiables.First() as Project;
    }
}
