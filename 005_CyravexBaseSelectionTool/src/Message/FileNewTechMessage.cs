/*
 * File-new message adding a settable file name and an InclusiveNewProject flag. They stay null and
 * false unless set.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileNewTechMessage : FileTechMessage
    {
        public FileNewTechMessage(object sender)
            : base(sender)
        {
        }

        public string FileName { get; set; }
        public bool InclusiveNewProject { get; set; }
    }
}
