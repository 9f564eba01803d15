namespace Cyravex.TstCloud.Base.Managers.ValueObjects
{
    using System.Xml.Linq;
    using Cyravex.TstCloud.Business;

    /// <summary>
    /// What IProjectManager.SaveSolutionGraph stores: the solution content of an account's project,
    /// saved from one session.
    /// </summary>
    public class SaveProjectInformations
    {
        public Account Account { get; set; }

        public XElement SolutionContent { get; set; }

        public string SessionId { get; set; }
    }
}
