/*
 * Saves a device's user selections together with a deferred action that stores a symmetry flag on
 * the device. Save formats the graph's current selections, keeps them in LastSavedSelections and
 * hands them with the action sequence to the selection service. The flag is false only for a
 * contactor with a main module option whose visible slot pair holds a module in just one slot.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
  internal class SiriusPersistenceManagerWithActions : UserSelectionPersistenceManager
  {
    public SiriusPersistenceManagerWithActions(ILogger logger, Cyravex.Business.Model.IBusinessObject identifiable, IUserSelectionService userSelectionService) : base(logger, identifiable, userSelectionService)
    {
    }

    /// <summary>
    /// As an iterator, this body, including the cast and the symmetry check, runs only when the
    /// sequence is enumerated, not when Save calls it.
    /// </summary>
    private IEnumerable<Action> GetActions(IGraph model)
    {
      Device device = (Device)(Identifiable);
      var isSymmetric = IsSymmetric(model, device);
      yield return () =>
        {
          device.SetProperty("IsSymmetric", isSymmetric, true);
        };
    }

    private static bool IsSymmetric(IGraph model, Device device)
    {
      if (device.DeviceTypeId != "Contactor")
      {
        return true;
      }

      if (!StructureHelper.GetMainModuleMlfbOption(model).HasValue)
      {
        return true;
      }

      return IsSymmetric(model, "3RT1_2", "3RT1_3") && IsSymmetric(model, "3RT2_2", "3RT2_3");
    }

    /// <summary>
    /// For example, two visible slots with a module only in the first give false, while a hidden
    /// slot makes the pair count as symmetric.
    /// </summary>
    private static bool IsSymmetric(IGraph model, string slotName1, string slotName2)
    {
      var slot1 = StructureHelper.GetSlot(model, slotName1);
      var slot2 = StructureHelper.GetSlot(model, slotName2);

      if (!slot1.Visible || !slot2.Visible)
      {
        return true;
      }

      var slotHasModule1 = StructureHelper.HasModule(model, slot1);
      var slotHasModule2 = StructureHelper.HasModule(model, slot2);

      return slotHasModule1 == slotHasModule2;
    }

    public override void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
    {
      LastSavedSelections = Cyravex.Talnedor.Base.UserSelection.Engine.Helper.UserSelectionHelper.GetFormattedUserSelections(model);
      var actions = GetActions(model);
      UserSelectionService.Save(Identifiable, mlfbs, MlfbsToKeep, LastSavedSelections, UserSelectionsKey, actions);
    }
  }
}
