/*
 * At start-up (root trigger), this fills the existing CP/IPC option with the existing devices
 * reported by the configurator helper as its available values.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
  internal class SetExistingCpIpcs : SimaticNetSoftwareConfiguratorTriggeredAction
  {
    public SetExistingCpIpcs(SimaticNetSoftwareConfiguratorMetaInfos metaInfos) : base(metaInfos)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.RootName;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var existingCpIpcs = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingCpIpcOption(model);
      var communicationProcessors = SimaticNetSoftwareConfiguratorHelper.GetExistingCps(SimaticNetSoftwareConfiguratorMetaInfos);
      // Uses SetAvailableValuesAndTrySelectValue, whereas the other actions, which each offer
      // exactly one value, call SetAvailableValuesAndSelectValue.
      SetAvailableValuesAndTrySelectValue(existingCpIpcs, communicationProcessors);
    }
  }
}
