/*
 * A message with no payload beyond its sender, published as the application-closed signal.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class ApplicationClosedTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationClosedTechMessage(object sender)
            : base(sender)
        {
        }
    }
}
