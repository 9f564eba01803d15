/*
 * Carries the identifiable about to be plugged, set only in the constructor.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class PreviewItemPlugMessage : Message
    {
        public Identifiable Item { get; private set; }

        public PreviewItemPlugMessage(object sender, Identifiable identifiable) : base(sender)
        {
            Item = identifiable;
        }
    }
}
