/*
 * File-open message that can carry a new IXGraph and an ISolutionGraph for receivers, besides the
 * inherited File. Both stay null unless set.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Graph;

namespace Cyravex.Base.SelectionTool.Message
{
    public class FileOpenTechMessage : FileTechMessage
    {
        public FileOpenTechMessage(object sender)
            : base(sender)
        {
        }

        public IXGraph NewXGraph { get; set; }
        public ISolutionGraph SolutionGraph { get; set; }
    }
}
