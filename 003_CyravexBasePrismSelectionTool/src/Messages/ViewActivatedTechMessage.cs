using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Tells that a main view (portal or project) has been activated.
    /// </summary>
    public abstract class ViewActivatedTechMessage : Message
    {
        protected ViewActivatedTechMessage(object sender) : base(sender)
        {
        }
    }
}
