/*
 * Supplies the RFID answers for the hooks of ConnectionTypesBase. Each answer depends only on the
 * reader MLFB this class extracts from the model. The answers come from the service wrapper's
 * lists of communication modules and non-module connection types for that reader.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class ConnectionTypes : ConnectionTypesBase
    {
        public ConnectionTypes(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return nameof(RfidStructure.IdentDeviceStructure.ReaderModuleStructure.ReaderMlfb);
            }
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);

            // A hidden reader counts as unselected even when it still holds a value.
            if (!readerMlfbOption.Visible || !readerMlfbOption.HasValue) return null;

            return readerMlfbOption.Value;
        }

        protected override bool HasCommunicationModules(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).Any();
        }

        protected override bool HasIoLink(IGraph model, string readerMlfb)
        {
            // IO-Link is reported only when the reader's non-module connection types include this
            // exact key. HasNonModuleConnections, by contrast, is true for any type at all.
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb)
                                 .Contains("RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster");
        }

        protected override bool HasNonModuleConnections(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb)
                                 .Any();
        }
    }
}
