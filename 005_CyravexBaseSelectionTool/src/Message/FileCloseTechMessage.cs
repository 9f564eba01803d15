/*
 * File-close message that adds nothing to the base file message, whose File property can name the
 * file.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileCloseTechMessage : FileTechMessage
    {
        public FileCloseTechMessage(object sender)
            : base(sender)
        {
        }
    }
}
