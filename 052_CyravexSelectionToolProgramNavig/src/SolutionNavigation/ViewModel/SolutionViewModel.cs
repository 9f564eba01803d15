/*
 * Wraps a Solution as the top navigation node: it is not indented, it builds its children lazily
 * from the solution graph, and it sorts by priority before name.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel
{
  public class SolutionViewModel : NavigationItemViewModel
  {
    public SolutionViewModel( SolutionNavigationModel model, Solution solution )
      : base( model, solution )
    {
    }


    public override bool IsIndented
    {
      get
      {
        return false;
      }
    }

    public Solution Solution
    {
      get
      {
        return (Solution)Item;
      }
    }

    /// <summary>
    /// Each enumeration creates new view models, and all projects come before any device.
    /// </summary>
    protected override IEnumerable<NavigationItemViewModel> GetChildren()
    {
      IEnumerable<ProjectViewModel> projects = Model.SolutionGraph.GetDirectChildren<Project>( Item, false ).Select( p => new ProjectViewModel( Model, p ) );
      foreach ( ProjectViewModel p in projects )
        yield return p;

      IEnumerable<DeviceViewModel> devices = Model.SolutionGraph.GetDirectChildren<Device>( Item, false ).Select( d => new DeviceViewModel( Model, d ) );
      foreach ( DeviceViewModel d in devices )
        yield return d;
    }

    protected override void RefreshSortName()
    {
      // Priority comes first so nodes group by priority and then by name; a priority of 1 and the
      // name A give 1#####A.
      SortName = SortPriority + "#####" + Name;
    }
  }
}
