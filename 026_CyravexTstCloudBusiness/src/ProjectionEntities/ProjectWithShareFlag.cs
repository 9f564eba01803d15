namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    /// <summary>
    /// Obejkt für Project with Shared Flag.
    /// </summary>
    public class ProjectWithShareFlag
    {
        /// <summary>
        /// Projekt
        /// </summary>
        public Project Project { get; set; }
        /// <summary>
        /// Ist dieses Projekt geteilt (Geteilt für Dritte, so vorhanden)
        /// </summary>
        public bool IsShared { get; set; }
    }
}
