/*
 * Signals a cancelled file open. Unlike the file messages, it derives directly from the messaging
 * base and has no File property.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileOpenCancelledTechMessage : Cyravex.Messaging.Message
    {
        public FileOpenCancelledTechMessage(object sender)
            : base(sender)
        {
        }
    }
}
