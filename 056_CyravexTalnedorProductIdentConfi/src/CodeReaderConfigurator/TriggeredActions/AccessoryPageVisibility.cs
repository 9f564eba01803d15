/*
 * Shows the accessory page only when a mobile or stationary reader is selected and at least one of
 * nine accessory options is visible. It recomputes on changes to the reader, the lens cover and
 * the accessory rows.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
  internal class AccessoryPageVisibility : IdentTriggeredActionBase
  {
    public AccessoryPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "MobileCodeReaderMlfb";
        yield return "CameraAndLensPage";
        yield return "CodeReaderMlfb";
        yield return "CableRows";
        yield return "DiDoCableRows";
        yield return "GeneralAccessoryRows";
        yield return "LensAccessoryRows";
        yield return "LensCover";
        yield return "LensCoverExtender";
        yield return "MountingRows";
        yield return "PowerSupplyRows";
        yield return "WebInterfaceCableRows";
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var accessoryPage = UserSelectionStructureHelper.GetPage(model, "AccessoryPage");

      // A null reader and an empty reader both count as no reader.
      var readerRowHasValue = !string.IsNullOrEmpty(CodeReaderHelper.GetSelectedMobileOrStationaryReader(model));

      // The && skips the option lookups entirely when no reader is set. Any over the lazy list
      // stops at the first visible option, so the helpers after it are never called. Example: a
      // reader is set, the mounting list is hidden and the web interface cable list is visible;
      // the result is true after two lookups.
      accessoryPage.Visible = readerRowHasValue && GetAccessoryOptions(model).Any(option => option.Visible);
    }

    private static IEnumerable<UserSelectionConfiguratorBusinessObject> GetAccessoryOptions(IGraph model)
    {
      yield return CodeReaderStructureHelper.GetMountingAccessoryList(model);
      yield return CodeReaderStructureHelper.GetWebInterfaceCableList(model);
      yield return CodeReaderStructureHelper.GetLensCoverOption(model);
      yield return CodeReaderStructureHelper.GetLensCoverExtenderOption(model);
      yield return CodeReaderStructureHelper.GetLensAccessoryList(model);
      yield return CodeReaderStructureHelper.GetPowerSupplyAccessoryList(model);
      yield return CodeReaderStructureHelper.GetDiDoCableList(model);
      yield return CodeReaderStructureHelper.GetCableAccessoryList(model);
      yield return CodeReaderStructureHelper.GetGeneralAccessoryList(model);
    }
  }
}
