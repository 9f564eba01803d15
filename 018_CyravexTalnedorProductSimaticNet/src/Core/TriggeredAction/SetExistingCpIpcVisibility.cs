/*
 * Shows the existing CP/IPC option unless the connection is set to individual selection. The check
 * runs again at start-up and on every connection change.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
  internal class SetExistingCpIpcVisibility : SimaticNetSoftwareConfiguratorTriggeredAction
  {
    public SetExistingCpIpcVisibility(SimaticNetSoftwareConfiguratorMetaInfos metaInfos) : base(metaInfos)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.MainPage.Connection;
        yield return StructureNames.RootName;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var existingCpIpcsOption = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingCpIpcOption(model);
      var connectionOption = SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model);
      // Only visibility changes here. The option's value and available values stay as they are, so
      // a choice made earlier is kept while the option is hidden.
      existingCpIpcsOption.Visible = !connectionOption.ValueIsEqualTo(Constants.ConnectionIndividually);
    }
  }
}
