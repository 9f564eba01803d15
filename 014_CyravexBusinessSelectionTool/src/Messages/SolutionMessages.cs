/*
 * Two payload-free notifications, one for a solution being opened and one for closed, each
 * carrying only its sender.
 */
using Cyravex.Messaging;

namespace Cyravex.Business.SelectionTool.Messages
{
    public class SolutionClosedMessage : Message
    {
        public SolutionClosedMessage(object sender) : base(sender) { }
    }

    public class SolutionOpenedMessage : Message
    {
        public SolutionOpenedMessage(object sender) : base(sender) { }
    }
}
