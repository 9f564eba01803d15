/*
 * When the Connection option changes to anything other than the device-based value, this fills the
 * AllSoftware list with every available software. Each Mlfb gets one row, and that row's Mlfb
 * option is limited to that single value and selected. The list is first resized to the number of
 * available Mlfbs, then its rows are filled in order, so row i gets entry i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction
{
  internal class SetAllSoftware : SimaticNetSoftwareConfiguratorTriggeredAction
  {
    /// <summary>
    /// Passed to UpdateCount when the list is resized.
    /// </summary>
    private readonly IModelInitializer _factory;

    public SetAllSoftware(SimaticNetSoftwareConfiguratorMetaInfos metaInfos, IModelInitializer factory) : base(metaInfos)
    {
      _factory = factory;
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.MainPage.Connection;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      // With a device, SetAvailableSoftware fills the Software list instead, so this list is left
      // as it is.
      if (SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model).ValueIsEqualTo(Constants.ConnectionWithDevice))
      {
        return;
      }

      var softwareListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetAllSoftwareListOption(model);
      var availableSoftware = SimaticNetSoftwareConfiguratorHelper.GetAvailableSoftware(SimaticNetSoftwareConfiguratorMetaInfos).ToList();
      UpdateSoftwareList(model, softwareListOption, availableSoftware);
    }

    private void UpdateSoftwareList(IGraph model, UserSelectionConfiguratorList softwareListOption, IReadOnlyList<string> availableSoftware)
    {
      UserSelectionConfiguratorListHelper.UpdateCount(model, softwareListOption, availableSoftware.Count, _factory);

      var softwareListChildren = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, softwareListOption).ToList();
      // Indexing availableSoftware by the child index relies on UpdateCount leaving no more rows
      // than entries; for example, 3 entries give rows 0 to 2.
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
