/*
 * Decides whether the handheld reader/transponder conflict option is shown, and re-evaluates
 * whenever the transponder, handheld reader or handheld antenna MLFB changes. For each of the
 * three options, a value and a flag are read through GetOptionValueAndVisibility together with a
 * connection-based lookup. If either the transponder or the reader cannot be evaluated, the
 * conflict option is hidden. Otherwise it is shown exactly when the chosen transponder, reader and
 * antenna do not appear together among the handheld tuples the service wrapper provides.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using Cyravex.Business.SelectionTool.Model;
   using Cyravex.Graph;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
   using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
   using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
   using Cyravex.Talnedor.Product.IdentConfigurator.Core;
   using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
   using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;
   using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

   /// <summary>
   /// Halteband Lesegeraet und Transponder Konflikt
   /// </summary>
   internal class HandheldReaderTransponderConflict : CommonSystemTriggeredAction
   {
      public HandheldReaderTransponderConflict(
         ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
         : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
      {
      }

      public override IEnumerable<string> Triggers
      {
         get
         {
            yield return "TransponderMlfb";
            yield return "HandheldReaderMlfb";
            yield return "HandheldAntennaMlfb";
         }
      }

      public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
      {
         // Halteband Transponder holen
         UserSelectionConfiguratorOptionalString transponderMlfbOption = RfidStructureHelper.GetTransponderMlfbOption(model);
         // The pair's first item is used below as the MLFB and its second item as a visibility
         // flag; reader and antenna follow the same pattern.
         Tuple<string, bool> transponderAndVisibility = this.GetOptionValueAndVisibility(transponderMlfbOption, this.GetTransponderOptionFromConnection);

         // Halteband Lesegeraet holen
         UserSelectionConfiguratorOptionalString handheldReaderMlfbOption = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
         Tuple<string, bool> handheldReaderAndVisibility = this.GetOptionValueAndVisibility(
            handheldReaderMlfbOption, this.GetHandheldReaderOptionFromConnection);

         // Antenne Lesegeraet holen
         UserSelectionConfiguratorOptionalString handheldAntennaMlfbOption = RfidStructureHelper.GetHandheldAntennaMlfbOption(model);
         Tuple<string, bool> antennaOptionAndVisibility = this.GetOptionValueAndVisibility(handheldAntennaMlfbOption, this.GetHandHeldAntennaOptionFromConnection);

         // Halteband Konflikt Option holen
         UserSelectionConfiguratorOptionalString handheldReaderIsGauge = RfidStructureHelper.GetHandheldReaderTransponderConflictOption(model);

         // Alle möglichen Halteband Kombinationen holen
         IEnumerable<HandheldTransponderTuple> allPossibleTransponders = this.ServiceWrapper.GetHandheldTransponderTuples();

         // && binds tighter than ||, so each side can be evaluated either through its own visible,
         // set option or through a flagged, non-empty value from the pair.
         bool transponderCanBeEvaluated = transponderMlfbOption.Visible && transponderMlfbOption.HasValue
                                          || transponderAndVisibility.Item2 && !string.IsNullOrEmpty(transponderAndVisibility.Item1);
         bool readerCanBeEvaluted = handheldReaderMlfbOption.Visible && handheldReaderMlfbOption.HasValue
                                    || handheldReaderAndVisibility.Item2 && !string.IsNullOrEmpty(handheldReaderAndVisibility.Item1);

         // Hiding the conflict option here means an incomplete transponder or reader choice never
         // reports a conflict.
         if (!transponderCanBeEvaluated || !readerCanBeEvaluted)
         {
            handheldReaderIsGauge.Visible = false;
            return;
         }

         // The MLFBs compared below are taken from the pairs, not from the options themselves.
         string transponderMlfb = transponderAndVisibility.Item1;
         string readerMlfb = handheldReaderAndVisibility.Item1;
         // The antenna is optional: when neither source yields one, null is used, and null then
         // matches only tuples whose antenna MLFB is also null.
         string antennaMlfb = handheldAntennaMlfbOption.Visible && handheldAntennaMlfbOption.HasValue || antennaOptionAndVisibility.Item2 && !string.IsNullOrEmpty(antennaOptionAndVisibility.Item1) ? antennaOptionAndVisibility.Item1 : null;

         // All three fields are compared with ordinal string equality. For example, transponder T1
         // with reader R1 and no antenna counts as a conflict unless a tuple (T1, R1, null)
         // exists.
         handheldReaderIsGauge.Visible =
            !allPossibleTransponders.Any(
               t =>
               t.TransponderMlfb == transponderMlfb && t.ReaderMlfb == readerMlfb && t.AntennaMlfb == antennaMlfb);
      }
   }
}
