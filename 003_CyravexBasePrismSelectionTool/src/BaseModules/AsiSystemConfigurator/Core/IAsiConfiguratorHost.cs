/*
 * Contract through which the Asi configurator asks its host for application-specific answers.
 * These cover trigger names, the root name, the device type of a master, whether a master is
 * integrated, whether failsafe masters are allowed, and the network type. It also places
 * compositions in a target solution graph.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
  public interface IAsiConfiguratorHost
  {
    #region Public Properties
    IEnumerable<string> AsiMasterTriggers { get; }
    IEnumerable<string> GetAsiSystemCompositionListTriggers { get; }
    string RootName { get; }
    #endregion Public Properties

    #region Public Methods
    bool IsAsiMasterIntegrated(string deviceType);
    IEnumerable<UserSelectionConfiguratorComposition> GetAsiSystemCompositions(IGraph model);
    string GetDeviceTypeForAsiMaster(IGraph model, UserSelectionConfiguratorComposition composition);
    /// <summary>
    /// Finds a master module that already exists in the target project, given a device type and a
    /// master Mlfb.
    /// </summary>
    Module GetExistingAsiMaster(ISolutionGraph targetGraph, Project target, string deviceType, string masterMlfb);
    Project GetTargetProject(IGraph model, UserSelectionConfiguratorComposition composition, ISolutionGraph targetGraph);
    bool IsFailsafeMasterAllowed(IGraph model);
    string GetNetworkType(IGraph model);
    #endregion Public Methods
  }
}
