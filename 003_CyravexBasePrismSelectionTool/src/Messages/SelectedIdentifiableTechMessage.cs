/*
 * Message carrying one Identifiable along with its sender; the value is fixed at construction,
 * since only the constructor sets it.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Security;


namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    public class SelectedIdentifiableTechMessage : Message

    {
        public SelectedIdentifiableTechMessage(object sender, Identifiable identifiable) : base(sender)
        {
            Identifiable = identifiable;
        }

        public Identifiable Identifiable { get; private set; }
    }
}
