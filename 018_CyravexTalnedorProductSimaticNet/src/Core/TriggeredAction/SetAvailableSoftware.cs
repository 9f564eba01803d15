/*
 * When the existing CP/IPC selection or the connection changes, this rebuilds the Software list
 * from the software that fits the communication processors of the chosen device. It skips the work
 * only when the connection is explicitly set to individual selection; a missing Connection option
 * still proceeds. The CP ids come from the configurator helper and the matching software from the
 * SimaticNet software helper. The list is then resized and filled row by row, with each row fixed
 * to one Mlfb.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.SimaticNetSoftware;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
  internal class SetAvailableSoftware : SimaticNetSoftwareConfiguratorTriggeredAction
  {
    private readonly IModelInitializer _factory;

    public SetAvailableSoftware(SimaticNetSoftwareConfiguratorMetaInfos metaInfos, IModelInitializer factory) : base(metaInfos)
    {
      _factory = factory;
    }

    /// <summary>
    /// It fires on both triggers, so changing either the device or the connection refills the list.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.MainPage.ExistingCpIpc;
        yield return StructureNames.MainPage.Connection;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var connectionOption = SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model);
      if (connectionOption != null && connectionOption.ValueIsEqualTo(Constants.ConnectionIndividually)) return;

      var softwareListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareListOption(model);
      var communicationProcessors = SimaticNetSoftwareConfiguratorHelper.GetCommunicationProcessorsIds(model, SimaticNetSoftwareConfiguratorMetaInfos);
      var culture = SimaticNetSoftwareConfiguratorMetaInfos.LocaleAppComponent.CurrentCulture;
      // ToList materializes the result once, so the Count and the indexed access below see the
      // same entries.
      var availableSoftware = SimaticNetSoftwareHelper.GetAvailableSoftwareForCp(SimaticNetSoftwareConfiguratorMetaInfos.SolutionGraph, SimaticNetSoftwareConfiguratorMetaInfos.ProductService, communicationProcessors).ToList();
      UpdateSoftwareList(model, softwareListOption, availableSoftware);
    }

    private void UpdateSoftwareList(IGraph model, UserSelectionConfiguratorList softwareListOption, IReadOnlyList<string> availableSoftware)
    {
      // Resizing has to happen before the children are read, because the loop takes its row count
      // from them and indexes availableSoftware by that count; there must be no more rows than
      // entries.
      UserSelectionConfiguratorListHelper.UpdateCount(model, softwareListOption, availableSoftware.Count, _factory);

      var softwareListChildren = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, softwareListOption).ToList();
      for (var i = 0; i < softwareListChildren.Count; i++)
      {
        var softwareOption = SimaticNetSoftwareConfiguratorStructureHelper.GetSoftwareMlfbOption(model, softwareListChildren[i]);
        SetAvailableValuesAndSelectValue(softwareOption, new List<string>
        {
          availableSoftware[i]
        });
      }
    }
  }
}
