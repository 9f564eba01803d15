/*
 * Fills the available values of the handheld reader MLFB option whenever the system option
 * changes. Reader MLFBs come from the handheld transponder tuples that the service wrapper
 * supplies, with duplicates removed. Once a system is chosen, they are narrowed to the article
 * group mapped to that system and put in catalog order. The resulting list is then offered and,
 * where possible, selected.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
   using System.Collections.Generic;
   using System.Linq;

   using Cyravex.Graph;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
   using Cyravex.Talnedor.Product.IdentConfigurator.Core;
   using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

   /// <summary>
   /// Mlfbs fuer Halteband Lesegeraet
   /// </summary>
   internal class HandheldReaderMlfbs : IdentTriggeredActionBase
   {
      public HandheldReaderMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
         : base(serviceWrapper, modelInitializer)
      {
      }

      public override IEnumerable<string> Triggers
      {
         get
         {
            yield return "System";
         }
      }

      public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
      {
         UserSelectionConfiguratorOptionalString systemOption = RfidStructureHelper.GetSystemOption(model);
         IEnumerable<string> displayedMlfBs = ServiceWrapper.GetHandheldTransponderTuples().Select(t => t.ReaderMlfb).Distinct();
         UserSelectionConfiguratorOptionalString handheldReaderMlfbOption = RfidStructureHelper.GetHandheldReaderMlfbOption(model);

         // With no system chosen, every distinct reader MLFB is offered without filtering, in the
         // order the tuples supply them rather than in catalog order.
         if (!systemOption.HasValue)
         {
            this.SetAvailableValuesAndTrySelectValue(handheldReaderMlfbOption, displayedMlfBs);
            return;
         }

         // The article group name is looked up with the selected system value as the key.
         string groupName = DatabaseMappings.SystemToArticleGroupMapping[systemOption.Value];
         // Readers outside the mapped article group are dropped, so the sequence passed on may be
         // empty.
         IEnumerable<string> filteredByGroup = displayedMlfBs.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, groupName));
         IEnumerable<string> orderedMlfBs = ServiceWrapper.OrderByCatalog(filteredByGroup, "RfidSystems");
         this.SetAvailableValuesAndTrySelectValue(handheldReaderMlfbOption, orderedMlfBs);
      }
   }
}
