#region using

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

#endregion

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel
{
    /// <summary>
    /// Node of the import tree for a project or the solution: its sub-projects come first, then its
    /// devices.
    /// </summary>
    public class ProjectViewModel : BaseViewModel
    {
        public ProjectViewModel(ISolutionGraph solutionGraph, Project project) : base(solutionGraph, project)
        {
        }

        protected override IEnumerable<BaseViewModel> GetChildren()
        {
            var project = (Project) Item;
            return SolutionGraph.GetProjects(project).Select(subProject => (BaseViewModel) new ProjectViewModel(SolutionGraph, subProject))
                .Concat(ProjectHelper.GetDevices(SolutionGraph, project).Select(device => new DeviceViewModel(SolutionGraph, device)));
        }
    }
}
