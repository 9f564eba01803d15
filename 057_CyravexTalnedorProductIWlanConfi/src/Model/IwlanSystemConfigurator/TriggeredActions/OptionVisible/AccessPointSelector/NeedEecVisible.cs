/*
 * Decides whether the EEC question is shown, from the RCoax answer, the access point placement
 * and, for one case, the central management answer. Execute reruns when any option named in
 * Triggers changes, and it writes only the Visible flag of the EEC option, never its value.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AccessPointSelector
{
  using System.Collections.Generic;

  using Cyravex.Graph;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
  using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

  /// <summary>
  /// Trigger for showing the need eec for device.
  /// </summary>
  internal class NeedEecVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NeedEecVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public NeedEecVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    /// <summary>
    /// Gets the triggers this trigger component, will execute upon.
    /// </summary>
    public override IEnumerable<string> Triggers
    {
      get
      {
        // Each name here makes Execute run again when that option changes, so an input added to
        // the rule below needs its name added too.
        yield return "NeedRcoax";
        yield return "Placement";
        yield return "NeedRealTime";
        yield return "NeedCentralManagementForAp";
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
      var placementOption = model.GetAccessPointPlacementOption();
      var needRealTimeOptionOption = model.GetNeedRealTimeOption();
      var needCentralManagementForApOption = model.GetNeedCentralManagementForApOption();
      var needEecOption = model.GetNeedEecOption();
      // With the RCoax question unanswered, the EEC option is hidden whatever placement holds.
      if (needRcoaxOptional.HasValue == false)
      {
        needEecOption.Visible = false;
      }
      else
      {
        if (needRcoaxOptional.Value)
        {
          // RCoax answered yes: only a visible, answered Indoor placement shows the option, and
          // any other placement value hides it.
          needEecOption.Visible = placementOption.Visible
                                      && placementOption.HasValue
                                      && placementOption.Value == "IwlanConfigurator.Placement.Indoor";
        }
        else
        {
          // RCoax answered no: Indoor still shows it, and Cabinet shows it unless central
          // management is visible and answered yes. For example, Cabinet with central management
          // hidden or unanswered gives true, and Cabinet with it answered yes gives false. A
          // hidden placement gives false even if it still holds Indoor.
          needEecOption.Visible = 
            (placementOption.Visible 
            && placementOption.HasValue 
            && placementOption.Value == "IwlanConfigurator.Placement.Indoor") 
            
            || (placementOption.Visible 
            && placementOption.HasValue 
            && placementOption.Value == "IwlanConfigurator.Placement.Cabinet" 
            && (needCentralManagementForApOption.Visible == false || needCentralManagementForApOption.HasValue == false || needCentralManagementForApOption.Value == false));
        }
      }
    }
  }
}
