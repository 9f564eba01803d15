/*
 * Navigation tree node for a project. Its children are produced lazily from the solution graph
 * each time GetChildren is enumerated.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel
{
  public class ProjectViewModel : NavigationItemViewModel
  {
    public ProjectViewModel( SolutionNavigationModel model, Project project )
      : base( model, project )
    {
    }

    public Project Project
    {
      // The cast cannot fail because the constructor takes a Project.
      get { return (Project)Item; }
    }

    /// <summary>
    /// Projects sort before devices (2).
    /// </summary>
    protected override int SortPriority
    {
      get { return 1; }
    }

    /// <summary>
    /// Sub-projects come before devices, as in the solution.
    /// </summary>
    protected override IEnumerable<NavigationItemViewModel> GetChildren()
    {
      // Every enumeration queries the graph again and creates new child view models, so two
      // enumerations yield different instances for the same project or device.
      foreach ( Project project in Model.SolutionGraph.GetDirectChildren<Project>( Item, false ) )
        yield return new ProjectViewModel( Model, project );

      foreach ( Device device in Model.SolutionGraph.GetDirectChildren<Device>( Item, false ) )
        yield return new DeviceViewModel( Model, device );
    }
  }
}
