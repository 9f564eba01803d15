namespace Cyravex.SelectionTool.Program.Modules.Projects.Helper
{
  using Base.SelectionTool.Message;
  using Base.SelectionTool.Services;
  using Business.SelectionTool.Messages;
  using Business.SelectionTool.Model;
  using Business.SelectionTool.Services;
  using System;
  using System.Linq;
  using ViewModels.Details;

  /// <summary>
  ///   Helper class for projects related functions.
  /// </summary>
  internal static class ProjectsHelper
  {
    /// <summary>
    ///   Indicates the default group name.
    /// </summary>
    public const string DefaultGroupName = "PortView.Group.Group";

    /// <summary>
    ///   Gets the active project from the state machine client.
    /// </summary>
    /// <returns>
    ///   Active project.
    /// </returns>
    public static Project GetSelectedProject(IStateMachineClientBusiness stateMachineClientBusiness)
    {
      // Returns null when no project is selected; callers must handle that.
      return stateMachineClientBusiness.GetSelectedProject();
    }

    /// <summary>
    ///   Gets count of devices for the given project.
    /// </summary>
    /// <returns>
    ///   Count of devices.
    /// </returns>
    public static int GetSubDevicesCount(ISolutionGraph solutionGraph, Project project)
    {
      // Direct devices plus, recursively, the devices of every nested subproject. For example, 2
      // devices directly and 3 in one subgroup give 5.
      var devices = ProjectHelper.GetDevices(solutionGraph, project, false).ToList();
      var subProjects = solutionGraph.GetProjects(project);

      return devices.Count + subProjects.Sum(subProject => GetSubDevicesCount(solutionGraph, subProject));
    }

    /// <summary>
    ///   Gets count of sub groups for the given project.
    /// </summary>
    /// <returns>
    ///   Count of subgroups.
    /// </returns>
    public static int GetSubProjectsCount(ISolutionGraph solutionGraph, Project project)
    {
      var projects = solutionGraph.GetProjects(project).ToList();
      // This is the end of the recursion for a leaf project.
      if (!projects.Any())
      {
        return 0;
      }

      // Counts every nested group, not just the direct children. For example, 2 children with 1
      // grandchild under the first give 3.
      return projects.Count + projects.Sum(subProject => GetSubProjectsCount(solutionGraph, subProject));
    }

    /// <summary>
    ///   Tries to select the solution in the solution graph from the business stateMachineClient.
    /// </summary>
    public static void TrySelectSolution(object sender, IStateMachineClientBusiness stateMachineClientBusiness, ISolutionGraph solutionGraph)
    {
      var solution = solutionGraph.GetSolution();
      // When there is no solution, nothing is selected and the business state stays unchanged.
      if (null == solution)
      {
        return;
      }

      UpdateBusinessState(stateMachineClientBusiness, new ProjectsSelectedMessage(sender, solution));
    }

    /// <summary>
    ///   Updates the application stateMachineClient with the passed message to cause transactions.
    /// </summary>
    public static void UpdateApplicationState(IStateMachineClientApplication stateMachineClientApplication, AppModuleSelectedTechMessage message)
    {
      if (null == message)
      {
        throw new ArgumentNullException("message");
      }

      stateMachineClientApplication.Process(message);
    }

    /// <summary>
    ///   Updates the business stateMachineClient with the passed message to cause transactions.
    /// </summary>
    public static void UpdateBusinessState(IStateMachineClientBusiness stateMachineClientBusiness, IdentifiableSelectedMessage state)
    {
      if (null == state)
      {
        throw new ArgumentNullException("state");
      }

      stateMachineClientBusiness.Process(state);
    }
  }
}
