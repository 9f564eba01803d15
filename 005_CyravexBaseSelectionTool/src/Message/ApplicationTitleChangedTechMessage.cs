/*
 * Holds only its sender. The message contains no title, so receivers must read the new title from
 * elsewhere.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class ApplicationTitleChangedTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationTitleChangedTechMessage(object sender)
            : base(sender)
        {
        }
    }
}
