/*
 * Decides whether the access point placement question is shown, first from the RCoax answer and
 * then by branch. With RCoax, it uses the inject position and splitter cable length. Without
 * RCoax, it uses the access point count and whether the real-time, central management and
 * redundancy questions are settled. Only the placement's Visible flag is written. The cable type
 * and EEC visibility triggers in this namespace both require placement to be visible, so this
 * result gates them.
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
  /// Trigger for showing placement option.
  /// </summary>
  internal class PlacementVisible : IwlanTriggeredActionBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PlacementVisible"/> class. 
    /// </summary>
    /// <param name="serviceWrapper">The service wrapper.</param>
    /// <param name="modelInitializer">The model initializer.</param>
    public PlacementVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
        // Every option Execute reads, apart from placement itself, is listed here so a change to
        // any of them recomputes visibility.
        yield return "NeedRcoax";
        yield return "NeedRealTime";
        yield return "NeedCentralManagementForAp";
        yield return "CentralManagementShouldBeRedundant";
        yield return "RCoaxSplitterCableLength";
        yield return "RCoaxInjectPosition";
        yield return "NoRCoaxCountAp";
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
      var needCentralManagementForApOption = model.GetNeedCentralManagementForApOption();
      var centralManagementShouldBeRedundantOption = model.GetCentralManagementShouldBeRedundantOption();
      var rCoaxSplitterCableLengthOption = model.GetRCoaxSplitterCableLengthOption();
      var rCoaxInjectPositionOption = model.GetRCoaxInjectPositionOption();
      var noRCoaxCountApOption = model.GetNoRCoaxCountApOption();
      var placementOption = model.GetAccessPointPlacementOption();
      // An unanswered RCoax question hides placement in both branches.
      if (needRcoaxOptional.HasValue == false)
      {
        placementOption.Visible = false;
      }
      else
      {
        if (needRcoaxOptional.Value)
        {
          // In the RCoax branch, each of the three flags only means that the option is visible and
          // answered.
          var needRealTimeAndValue = needRealTimeOptionOption.Visible
            && needRealTimeOptionOption.HasValue;

          var injectIsEdAndValue = rCoaxInjectPositionOption.Visible
                                  && rCoaxInjectPositionOption.HasValue;

          var cableLengthAndValue = rCoaxSplitterCableLengthOption.Visible
                                    && rCoaxSplitterCableLengthOption.HasValue;

          // The whole expression reduces to two cases: either the splitter cable length is visible
          // and answered, or the inject position is visible and answered End. Example: inject
          // position End with cable length hidden gives true, while any other inject value with
          // cable length hidden gives false.
          placementOption.Visible =
            (needRealTimeAndValue && injectIsEdAndValue && cableLengthAndValue)
            || (cableLengthAndValue || (injectIsEdAndValue && rCoaxInjectPositionOption.Value == "IwlanConfigurator.AccessPointSelector.RCoaxInjectPosition.End"));
        }
        else
        {
          // Without RCoax, a count must be visible, answered and above zero, so a count of 0 keeps
          // placement hidden even when every other question is settled.
          var hasAccessPointCount = noRCoaxCountApOption.Visible
                      && noRCoaxCountApOption.HasValue
                      && noRCoaxCountApOption.Value > 0;

          // The other three checks let a hidden question pass but hold placement back while a visible
          // question is still unanswered.
          var centralManagementAnswered = needCentralManagementForApOption.Visible == false
                      || needCentralManagementForApOption.HasValue;

          var realTimeAnswered = needRealTimeOptionOption.Visible == false
                      || needRealTimeOptionOption.HasValue;

          var redundancyAnswered = centralManagementShouldBeRedundantOption.Visible == false
                      || centralManagementShouldBeRedundantOption.HasValue;

          // Example: count 4, real-time hidden, central management answered, and redundancy
          // visible but unanswered gives false. Placement then appears once redundancy is
          // answered.
          placementOption.Visible = hasAccessPointCount && centralManagementAnswered && realTimeAnswered && redundancyAnswered;
        }
      }
    }
  }
}
