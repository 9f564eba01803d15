namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the option if the central management is to be redundant.
  /// </summary>
  internal class CentralManagementShouldBeRedundantVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CentralManagementShouldBeRedundantVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public CentralManagementShouldBeRedundantVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      // Only a change of NeedCentralManagementForAp reruns this rule.
      get
      {
        yield return "NeedCentralManagementForAp";
      }
    }

    /// <summary>
    /// Executes the trigger.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="changedOptions">The components, that has been changed during the current user query.</param>
    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var needCentralManagementForApOption = model.GetNeedCentralManagementForApOption();
      var centralManagementShouldBeRedundantOption = model.GetCentralManagementShouldBeRedundantOption();

      // The option is shown only when central management is visible and answered yes. A hidden
      // management question hides this one even if it still holds a value.
      centralManagementShouldBeRedundantOption.Visible =
        needCentralManagementForApOption.Visible
        && needCentralManagementForApOption.HasValue
        && needCentralManagementForApOption.Value;
    }
  }
}
