/*
 * Message that carries nothing but its sender; its type alone is the signal.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    public class LoadSaveCancelledTechMessage : Message
    {
        public LoadSaveCancelledTechMessage(object sender) : base(sender)
        {
        }
    }
}
