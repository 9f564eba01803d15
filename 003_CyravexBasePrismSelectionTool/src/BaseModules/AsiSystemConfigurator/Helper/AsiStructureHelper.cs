/*
 * Reads the options of an ASI system configuration from the user-selection graph. Each getter
 * passes the graph, a parent node and one AsiStructureNames key to UserSelectionStructureHelper
 * and returns the typed child option. Top-level options hang under the ASI system composition,
 * slave options under a slave row and accessory options under an accessory row. To reach deeper
 * options, callers therefore go from the composition to GetSlaveRows and then to
 * GetSlaveAccessoriesRows, passing the same graph at each step. Nothing is cached, so every call
 * looks the node up again.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper
{
  /// <summary>
  /// Typed lookups of the ASI system options below an ASI system composition and its slave rows.
  /// The casts throw if a named node has a different option type.
  /// </summary>
  public static class AsiStructureHelper
  {
    #region Public Methods
    /// <summary>
    /// Reads the data coupling type of the composition. The decoupling MLFB below is read under its
    /// own key.
    /// </summary>
    public static UserSelectionConfiguratorOptionalString GetAsiDataCouplingTypesOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiDataCouplingType);
    }

    public static UserSelectionConfiguratorOptionalString GetAsiDecouplingMlfbOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiDataDecouplingMlfb);
    }

    public static UserSelectionConfiguratorOptionalString GetAsiMasterDeviceTypeOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiMasterDeviceType);
    }

    public static UserSelectionConfiguratorOptionalString GetAsiMasterMlfbOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiMasterMlfb);
    }

    /// <summary>
    /// The power supply MLFB and the power supply type are two separate child options of the
    /// composition.
    /// </summary>
    public static UserSelectionConfiguratorOptionalString GetAsiPowerSupplyMlfbOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiPowerSupplyMlfb);
    }

    /// <summary>
    /// Reads the AsiPowerSupplyType key, although the method name has no Asi prefix.
    /// </summary>
    public static UserSelectionConfiguratorOptionalString GetPowerSupplyTypeOption(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      return UserSelectionStructureHelper.GetChildString(model, composition, AsiStructureNames.AsiPowerSupplyType);
    }

    /// <summary>
    /// The accessory rows of a slave row, in list order.
    /// </summary>
    public static IEnumerable<UserSelectionConfiguratorListElement> GetSlaveAccessoriesRows(IGraph model, UserSelectionConfiguratorListElement row)
    {
      // The accessory list is a child of the slave row itself, so accessories belong to one slave
      // and not to the whole composition.
      var list = UserSelectionStructureHelper.GetChildList(model, row, AsiStructureNames.SlaveAccessoryList);
      // The list helper puts the rows in order. Each returned row is what GetSlaveAccessoryMlfb
      // expects.
      return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list);
    }

    public static UserSelectionConfiguratorOptionalString GetSlaveAccessoryMlfb(IGraph model, UserSelectionConfiguratorListElement accessoryRow)
    {
      return UserSelectionStructureHelper.GetChildString(model, accessoryRow, AsiStructureNames.SlaveAccessoryMlfb);
    }

    /// <summary>
    /// This is the only int option here; every other ASI option is an optional string.
    /// </summary>
    public static UserSelectionConfiguratorOptionalInt GetSlaveCountOption(IGraph model, UserSelectionConfiguratorListElement row)
    {
      return UserSelectionStructureHelper.GetChildInt(model, row, AsiStructureNames.SlaveCount);
    }

    public static UserSelectionConfiguratorOptionalString GetSlaveMlfbOption(IGraph model, UserSelectionConfiguratorListElement row)
    {
      return UserSelectionStructureHelper.GetChildString(model, row, AsiStructureNames.SlaveMlfb);
    }

    /// <summary>
    /// The slave rows of an ASI system, in list order.
    /// </summary>
    public static IEnumerable<UserSelectionConfiguratorListElement> GetSlaveRows(IGraph model, UserSelectionConfiguratorComposition composition)
    {
      // The slaves list hangs directly under the composition. Its ordered rows are the input of
      // GetSlaveCountOption, GetSlaveMlfbOption and GetSlaveAccessoriesRows.
      var list = UserSelectionStructureHelper.GetChildList(model, composition, AsiStructureNames.Slaves);
      return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list);
    }
    #endregion Public Methods
  }
}
