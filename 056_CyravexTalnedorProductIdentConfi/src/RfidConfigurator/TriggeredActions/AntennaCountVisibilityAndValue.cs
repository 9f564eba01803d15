/*
 * Shows or hides the antenna count option and keeps its value within the number of external
 * antennas the selected reader reports. It runs on each reader MLFB change. It reads the reader's
 * ExternalAntennasCount property through the product service, then sets visibility, MaxValue and,
 * if needed, clamps the current value.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class AntennaCountVisibilityAndValue : IdentTriggeredActionBase
    {
        public AntennaCountVisibilityAndValue(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return nameof(RfidStructure.IdentDeviceStructure.ReaderModuleStructure.ReaderMlfb);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var antennaCountOption = RfidStructureHelper.GetAntennaCountOption(model);
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);

            //Noch keine Auswahl --> Antenne ausblenden
            if (!readerMlfbOption.HasValue)
            {
                antennaCountOption.Visible = false;
                // MaxValue is left as it was in this branch. Only the next run with a reader value
                // sets it again.
                antennaCountOption.Value = 1;
                return;
            }

            var antennaCountValue = ServiceWrapper.ProductService.GetArticlePropertyValue(readerMlfbOption.Value, nameof(RfidStructure.IdentDeviceStructure.ExternalAntennasCount));

            //Property nicht gesetzt: Antenne ausblenden
            if (antennaCountValue.IsNull)
            {
                antennaCountOption.Visible = false;
                antennaCountOption.Value = 1;
                // MaxValue is also reset here, so a hidden count always stays at exactly 1.
                antennaCountOption.MaxValue = 1;
                return;
            }

            var antennaCount = antennaCountValue.AsInt();

            //Property gesetzt: Anzeigen + max setzen
            antennaCountOption.Visible = true;
            // For example, a reader reporting 2 with a current count of 4 gives MaxValue 2, and
            // the check below lowers the value to 2.
            antennaCountOption.MaxValue = antennaCount;

            //ggf. Wert korrigieren
            if (antennaCountOption.Value > antennaCountOption.MaxValue)
            {
                // Values at or below the new maximum are kept as they are.
                antennaCountOption.Value = antennaCountOption.MaxValue;
            }
        }
    }
}
