namespace Cyravex.TstCloud.Base.Managers.ValueObjects
{
    /// <summary>
    /// What IProjectManager.SaveSolutionGraph is handed to store.
    /// </summary>
    public class SaveProjectInformations
    {
    }
}
