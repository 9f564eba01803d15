using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
  /// <summary>
  /// Host of the AS-Interface system configurator when it runs on its own (catalog assistant, user selection
  /// assistant): one AS-i system as the root of the model, its master device type chosen by the user, no network
  /// and no plant around it.
  /// </summary>
  public class AsiConfiguratorHost : IAsiConfiguratorHost
  {
    #region Public Fields
    /// <summary>
    /// Name of the root composition, the one AS-i system of the model.
    /// </summary>
    public const string AsiSystemRootName = "AsiSystem";
    #endregion Public Fields

    #region Public Properties
    /// <summary>
    /// The masters depend on the chosen master device type.
    /// </summary>
    public IEnumerable<string> AsiMasterTriggers
    {
      get
      {
        yield return AsiStructureNames.AsiMasterDeviceType;
      }
    }

    /// <summary>
    /// The model holds one system and no list of systems.
    /// </summary>
    public IEnumerable<string> GetAsiSystemCompositionListTriggers
    {
      get
      {
        return Enumerable.Empty<string>();
      }
    }

    public string RootName
    {
      get
      {
        return AsiSystemRootName;
      }
    }
    #endregion Public Properties

    #region Public Methods
    /// <summary>
    /// No master is integrated in a device here: the user always chooses the master device type.
    /// </summary>
    public bool IsAsiMasterIntegrated(string deviceType)
    {
      return false;
    }

    public IEnumerable<UserSelectionConfiguratorComposition> GetAsiSystemCompositions(IGraph model)
    {
      return model.RootNodes.OfType<UserSelectionConfiguratorComposition>().Where(c => c.Name == RootName);
    }

    /// <summary>
    /// The chosen master device type of the system, or null while none is chosen.
    /// </summary>
    public string GetDeviceTypeForAsiMaster(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      var deviceType = Helper.AsiStructureHelper.GetAsiMasterDeviceTypeOption(model, composition);
      return deviceType != null && deviceType.HasValue && !string.IsNullOrEmpty(deviceType.Value) ? deviceType.Value : null;
    }

    /// <summary>
    /// The system is built into a graph of its own, so there is no master to share: a new one is always created.
    /// </summary>
    public Module GetExistingAsiMaster(ISolutionGraph targetGraph, Project target, string deviceType, string masterMlfb)
    {
      return null;
    }

    /// <summary>
    /// The first project of the target graph.
    /// </summary>
    public Project GetTargetProject(IGraph model, UserSelectionConfiguratorComposition composition, ISolutionGraph targetGraph)
    {
      return targetGraph.GetProjects(targetGraph.GetSolution()).First();
    }

    public bool IsFailsafeMasterAllowed(IGraph model)
    {
      return true;
    }

    /// <summary>
    /// No network is chosen around the system, so the masters are not filtered by one.
    /// </summary>
    public string GetNetworkType(IGraph model)
    {
      return null;
    }
    #endregion Public Methods
  }
}
