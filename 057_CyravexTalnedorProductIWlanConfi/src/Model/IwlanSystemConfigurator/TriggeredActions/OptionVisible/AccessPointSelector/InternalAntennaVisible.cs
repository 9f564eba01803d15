namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the component internal antenna that should be used.
  /// </summary>
  internal class InternalAntennaVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InternalAntennaVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public InternalAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Execute reruns only when cable type or NeedRcoax changes.
      get
      {
        yield return "CableType";
        yield return "NeedRcoax";
      }
    }

    /// <summary>
    /// Executes the trigger.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="changedOptions">The components, that has been changed during the current user query.</param>
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var cableType = model.GetCableTypeOption();
      var needRcoaxOptional = model.GetNeedRcoaxOption();
      var internalAntennaOption = model.GetInternalAntennaOption();

      // The antenna is shown only for copper cable without RCoax. Both questions must be visible
      // and answered, so an unanswered one hides it. The string comparison is exact and
      // case-sensitive.
      internalAntennaOption.Visible =
        cableType.Visible
        && cableType.HasValue
        && cableType.Value == "IwlanConfigurator.AccessPointSelector.CableType.Cu"
        && needRcoaxOptional.Visible
        && needRcoaxOptional.HasValue
        && needRcoaxOptional.Value == false;
    }
  }
}
