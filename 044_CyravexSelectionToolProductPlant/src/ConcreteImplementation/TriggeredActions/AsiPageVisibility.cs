/*
 * Shows the AS-Interface page only while the AS-Interface option is visible and set to true.
 * Triggers names the AS-Interface system structure as the only trigger.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
  internal class AsiPageVisibility : TriggeredAction
  {
    public AsiPageVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return StructureNames.System.AsInterface;
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var pageComposition = UserSelectionStructureHelper.GetPage(model, StructureNames.AsInterface.Name);
      var asiOption = StructureHelper.GetAsInterfaceOption(model);

      // Both conditions are required, so hiding the option also hides the page even when its value
      // is still true.
      pageComposition.Visible = asiOption.Visible && asiOption.ValueIsEqualTo(true);
    }
  }
}
