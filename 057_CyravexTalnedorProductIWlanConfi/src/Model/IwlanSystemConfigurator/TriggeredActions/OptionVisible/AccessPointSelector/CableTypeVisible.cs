namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the cable type option.
  /// </summary>
  internal class CableTypeVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CableTypeVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public CableTypeVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
        yield return "NeedRealTime";
        yield return "Placement";
        yield return "RCoaxInjectPosition";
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
      var needRcoaxOptional = model.GetNeedRcoaxOption();
      var needRealTimeOptionOption = model.GetNeedRealTimeOption();
      var placementOption = model.GetAccessPointPlacementOption();
      var cableTypeOption = model.GetCableTypeOption();
      // An unanswered NeedRcoax hides cable type, whatever the placement is.
      if (needRcoaxOptional.HasValue == false)
      {
        cableTypeOption.Visible = false;
      }
      else
      {
        if (needRcoaxOptional.Value == false)
        {
          // Without RCoax, only a visible, answered Outdoor placement shows cable type.
          cableTypeOption.Visible = placementOption.Visible && placementOption.HasValue && placementOption.Value == "IwlanConfigurator.Placement.Outdoor";
        }
        else
        {
          // With RCoax, the real time question must also be visible and answered, either way,
          // before cable type appears for Outdoor.
          cableTypeOption.Visible =
            needRealTimeOptionOption.Visible
            && needRealTimeOptionOption.HasValue
            && placementOption.Visible
            && placementOption.HasValue
            && placementOption.Value == "IwlanConfigurator.Placement.Outdoor";
        }
      }
    }
  }
}
