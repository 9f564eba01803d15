/*
 * Base for the file messages, adding a settable File string to the sender-only messaging base.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileTechMessage : Cyravex.Messaging.Message
    {
        public FileTechMessage(object sender)
            : base(sender)
        {
        }

        public string File { get; set; }
    }
}
