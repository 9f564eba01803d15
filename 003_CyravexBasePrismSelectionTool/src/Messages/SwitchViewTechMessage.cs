using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Requests to switch between the portal view and the project view.
    /// </summary>
    public class SwitchViewTechMessage : Message
    {
        public SwitchViewTechMessage(object sender) : base(sender)
        {
        }
    }
}
