namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the need central management for ap depending on the settings of RCoax.
  /// </summary>
  internal class NeedCentralManagementForApVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NeedCentralManagementForApVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public NeedCentralManagementForApVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Execute reruns only when real time or NeedRcoax changes.
      get
      {
        yield return "NeedRealTime";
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
      var needRealTimeOptionOption = model.GetNeedRealTimeOption();
      var needRcoaxOptional = model.GetNeedRcoaxOption();
      var needCentralManagementForApOption = model.GetNeedCentralManagementForApOption();

      // The option is shown only when both real time and RCoax are visible and answered no.
      // Placement, NeedEec and the redundancy rule read this Visible flag, so changing this
      // condition changes their results too.
      needCentralManagementForApOption.Visible =
        needRealTimeOptionOption.Visible
        && needRealTimeOptionOption.HasValue
        && needRealTimeOptionOption.Value == false
        && needRcoaxOptional.Visible
        && needRcoaxOptional.HasValue
        && needRcoaxOptional.Value == false;
    }
  }
}
