/*
 * Closing-on-error message. Like the normal closing message, it carries only the sender and the
 * last application module's name, set once at construction.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class ApplicationClosingOnErrorTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationClosingOnErrorTechMessage(object sender, string lastAppModule)
            : base(sender)
        {
            LastApplicationModule = lastAppModule;
        }

        public string LastApplicationModule { get; private set; }
    }
}
