namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    /// <summary>
    /// Objekt Project Content (enthält nur den Content des Projektes)
    /// </summary>
    public class ProjectContent
    {
        /// <summary>
        /// Inhalt des Projektes
        /// </summary>
        public string Content { get; set; }
    }
}
