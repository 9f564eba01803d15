/*
 * Reads the subnets of an AutomationML project, turns them into network objects with
 * AutomationMlStructureHelper, and adds each one to the solution through the local solution graph
 * supplied at construction.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Import.Networks
{
  internal class NetworkImportConverter
  {
    private readonly ISolutionGraph _localSolutionGraph;

    public NetworkImportConverter(ISolutionGraph localSolutionGraph)
    {
      _localSolutionGraph = localSolutionGraph;
    }

    /// <summary>
    /// Networks are added in the order GetNetworks yields them, and nothing here filters duplicates
    /// or empty input.
    /// </summary>
    public void BuildNetworks(IAutomationProject automationProject, Solution solution)
    {
      var automationMlSubNetworks = AutomationMlStructureHelper.GetSubnets(automationProject);
      IEnumerable<Network> networks = AutomationMlStructureHelper.GetNetworks(automationMlSubNetworks);

      foreach (var network in networks)
      {
        SolutionHelper.AddNetwork(_localSolutionGraph, solution, network);
      }
    }
  }
}
