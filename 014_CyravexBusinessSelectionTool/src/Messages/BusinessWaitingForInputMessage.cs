/*
 * Payload-free notification that carries only its sender.
 */
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class BusinessWaitingForInputMessage : Message
    {
        public BusinessWaitingForInputMessage(object sender)
            : base(sender) {}
    }
}
