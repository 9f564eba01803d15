/*
 * Shows the handheld reader count option only for plant configurations: each time the
 * transponder-and-reader page triggers this action, the option's visibility is recomputed from the
 * current ident system type, and it is hidden for every other type.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
   using System.Collections.Generic;
   using Cyravex.Business.SelectionTool.Model;
   using Cyravex.Graph;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
   using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
   using Cyravex.Talnedor.Product.IdentConfigurator.Core;
   using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

   /// <summary>
   /// Halteband Anzahl
   /// </summary>
   internal class HandheldCountVisibility : CommonSystemTriggeredAction
   {
      public HandheldCountVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
         : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
      {
      }

      public override IEnumerable<string> Triggers
      {
         get
         {
            yield return "TransponderAndReaderPage";
         }
      }

      public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
      {
         UserSelectionConfiguratorOptionalInt countOption = RfidStructureHelper.GetHandheldReaderCountOption(model);
         // Visibility is set on every run, in both directions, so switching the system type away
         // from a plant configuration hides the option again rather than leaving it shown.
         countOption.Visible = IdentSystemType == IdentSystemType.IdentPlantConfiguration;
      }
   }
}
