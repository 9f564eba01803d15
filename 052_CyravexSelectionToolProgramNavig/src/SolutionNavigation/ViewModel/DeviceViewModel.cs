/*
 * Navigation tree node for a single device, wrapping it as the shared item and sorting after
 * projects.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.ViewModel
{
  public class DeviceViewModel : NavigationItemViewModel
  {
    public DeviceViewModel( SolutionNavigationModel model, Device device )
      : base( model, device )
    {
    }

    public Device Device
    {
      // The cast succeeds because the constructor accepts only a Device.
      get { return (Device)Item; }
    }

    protected override int SortPriority
    {
      // Compared with the project priority of 1 when siblings are ordered.
      get { return 2; }
    }

    /// <summary>
    /// A device is a leaf of the tree.
    /// </summary>
    protected override IEnumerable<NavigationItemViewModel> GetChildren()
    {
      yield break;
    }
  }
}
