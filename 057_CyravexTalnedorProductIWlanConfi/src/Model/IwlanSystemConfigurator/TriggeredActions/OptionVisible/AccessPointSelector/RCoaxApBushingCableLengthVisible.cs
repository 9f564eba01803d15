namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the cable length between the access point and the rcoax bushing depending on the ip rating.
  /// </summary>
  internal class RCoaxApBushingCableLengthVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RCoaxApBushingCableLengthVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public RCoaxApBushingCableLengthVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Execute reruns only when an option named here changes. A change to any other option it
      // reads shows up only on the next run.
      get
      {
        yield return "Device";
        yield return "RCoaxCabinetBushing";
        yield return "RCoaxIsPlacedOutside";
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
      var rCoaxCabinetBushingOption = model.GetRCoaxCabinetBushingOption();
      var rCoaxIsPlacedOutsideOptional = model.GetRCoaxIsPlacedOutsideOption();
      var rCoaxApBushingCableLengthOption = model.GetRCoaxApBushingCableLengthOption();

      // Which length list is offered depends on whether the chosen access point counts as indoor.
      var isDeviceIndoor = IwlanCalculationHelper.IsDeviceIndoor(accessPointOptional, this.ServiceWrapper.ProductService);

      // Indoor devices get CableLengthsWithout03. All other devices get CableLengths.
      var possibleCableLengths = isDeviceIndoor == false ? IwlanConstantLists.CableLengths : IwlanConstantLists.CableLengthsWithout03;
      
      // The values are refreshed before the visibility test, so the list keeps following the
      // device even while the option is hidden.
      this.SetAvailableValuesAndSelectValue(rCoaxApBushingCableLengthOption, possibleCableLengths);

      // The option is shown only when the cabinet bushing question is visible and answered yes,
      // and the placed-outside question is visible and answered either way.
      rCoaxApBushingCableLengthOption.Visible =
        rCoaxCabinetBushingOption.Visible
        && rCoaxCabinetBushingOption.HasValue
        && rCoaxCabinetBushingOption.Value
        && rCoaxIsPlacedOutsideOptional.Visible
        && rCoaxIsPlacedOutsideOptional.HasValue;
    }
  }
}
