namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the option if the rcoax cable is to be placed outside.
  /// </summary>
  internal class RCoaxIsPlacedOutsideVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RCoaxIsPlacedOutsideVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public RCoaxIsPlacedOutsideVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Execute reruns only when an option named here changes.
      get
      {
        yield return "NeedRcoax";
        yield return "CableType";
        yield return "RCoaxCabinetBushing";
        yield return "Placement";
        yield return "AccessPoint";
      }
    }

    /// <summary>
    /// Executes the specified model.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="changedOptions">The changed option.</param>
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var accessPointOptional = model.GetAccessPointOption();
      var needRcoaxOptional = model.GetNeedRcoaxOption();
      var cableTypeOptional = model.GetCableTypeOption();
      var rCoaxCabinetBushingOption = model.GetRCoaxCabinetBushingOption();
      var rCoaxIsPlacedOutsideOptional = model.GetRCoaxIsPlacedOutsideOption();

      // NeedRcoax is the only option here tested without its Visible flag, so an answered yes
      // counts even while it is hidden. The rule also needs a chosen, visible access point, plus
      // either a visible answered cable type or a visible answered cabinet bushing.
      rCoaxIsPlacedOutsideOptional.Visible = needRcoaxOptional.HasValue
        && needRcoaxOptional.Value
        && accessPointOptional.Visible
        && accessPointOptional.HasValue
        && ((cableTypeOptional.Visible && cableTypeOptional.HasValue) || (rCoaxCabinetBushingOption.Visible && rCoaxCabinetBushingOption.HasValue));
    }
  }
}
