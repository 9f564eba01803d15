/*
 * File-save message whose IsAutoSave flag marks automatic saves. The flag is false unless set.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileSaveTechMessage : FileTechMessage
    {
        public FileSaveTechMessage(object sender)
            : base(sender)
        {
        }

        public bool IsAutoSave { get; set; }
    }
}
