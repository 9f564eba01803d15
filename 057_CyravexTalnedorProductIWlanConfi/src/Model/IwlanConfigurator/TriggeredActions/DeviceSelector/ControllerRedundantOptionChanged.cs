/*
 * Makes the controller-redundant option visible when the device or controller-redundant option
 * changes. Execute resolves the device page, then its composition, then the device option. It
 * passes the composition to SetControllerRedundantOptions, which looks up the controller-redundant
 * option inside that composition rather than across the whole model.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.DeviceSelector
{
  internal class ControllerRedundantOptionChanged : IwlanTriggeredActionBase
  {
    public ControllerRedundantOptionChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Both names are listed, so a change to the device choice runs this action as well as a change
    /// to the controller-redundant option itself.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "Device";
        yield return "ControllerRedundant";
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var devicePage = IwlanStructureHelper.GetDevicePage(model);
      var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);
      var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);

      SetControllerRedundantOptions(model, deviceOption, deviceComposition);
    }

    private void SetControllerRedundantOptions(IGraph model, UserSelectionConfiguratorOptionalString deviceOption, UserSelectionConfiguratorComposition composition)
    {
      var controllerRedundantOption = IwlanStructureHelper.GetControllerRedundantOption(model, composition);
      // Visible is set to true on every run, whatever value the device option holds.
      controllerRedundantOption.Visible = true;
    }
  }
}
