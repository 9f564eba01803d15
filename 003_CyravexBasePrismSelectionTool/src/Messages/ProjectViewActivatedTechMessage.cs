namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Tells that the project view has been activated.
    /// </summary>
    public class ProjectViewActivatedTechMessage : ViewActivatedTechMessage
    {
        public ProjectViewActivatedTechMessage(object sender) : base(sender)
        {
        }
    }
}
