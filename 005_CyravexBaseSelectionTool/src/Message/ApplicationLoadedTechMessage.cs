/*
 * A payload-free message holding only its sender, named as the application-loaded signal.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class ApplicationLoadedTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationLoadedTechMessage(object sender)
            : base(sender)
        {
        }
    }
}
