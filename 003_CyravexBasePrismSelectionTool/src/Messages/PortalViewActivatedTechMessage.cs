namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Tells that the portal view has been activated.
    /// </summary>
    public class PortalViewActivatedTechMessage : ViewActivatedTechMessage
    {
        public PortalViewActivatedTechMessage(object sender) : base(sender)
        {
        }
    }
}
