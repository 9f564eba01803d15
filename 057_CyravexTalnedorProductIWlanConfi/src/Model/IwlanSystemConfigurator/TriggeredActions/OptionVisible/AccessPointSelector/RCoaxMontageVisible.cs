namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing and updating the values of the rcoax montage options.
  /// </summary>
  internal class RCoaxMontageVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RCoaxMontageVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public RCoaxMontageVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Execute reruns only when an option named here changes. Options read but not listed are
      // picked up on the next run.
      get
      {
        yield return "NeedRcoax";
        yield return "AccessPoint";
        yield return "RCoaxRecommendedClipsOption";
        yield return "AntennaList";
        yield return "Antenna";
      }
    }

    /// <summary>
    /// Executes the trigger.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="changedOptions">The components, that has been changed during the current user query.</param>
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var needRcoaxOptional = model.GetNeedRcoaxOption();
      // A null result counts as no antenna and makes the montage value false below.
      var accessPointAntennaOption = model.GetFirstAntennaOptionFromAccessPoint();
      var showRCoaxMontageOption = model.GetShowRCoaxMontageOption();
      var rCoaxUseSpacerOption = model.GetRCoaxUseSpacerOption();
      var rCoaxRecommendedClipsOptionalBool = model.GetRCoaxRecommendedClipsOption();
      var rCoaxClipDistanceOption = model.GetRCoaxClipDistanceOption();

      // The montage value is true only for a visible, answered yes to NeedRcoax together with an
      // access point that has a first antenna.
      showRCoaxMontageOption.Value = needRcoaxOptional.Visible
                                      && needRcoaxOptional.HasValue
                                      && needRcoaxOptional.Value
                                      && accessPointAntennaOption != null;

      // The montage option is shown only when its Value, decided above, is true.
      showRCoaxMontageOption.Visible = showRCoaxMontageOption.Value;

      // This line must stay below the one above, because it reads the Visible flag set there. The
      // spacer shows exactly when the montage option is visible and recommended clips is
      // answered yes.
      rCoaxUseSpacerOption.Visible = showRCoaxMontageOption.Visible
                                      && rCoaxRecommendedClipsOptionalBool.HasValue
                                      && rCoaxRecommendedClipsOptionalBool.Value;

      // Clip distance copies the spacer's visibility, so it has to be set after the spacer.
      rCoaxClipDistanceOption.Visible = rCoaxUseSpacerOption.Visible;
    }
  }
}
