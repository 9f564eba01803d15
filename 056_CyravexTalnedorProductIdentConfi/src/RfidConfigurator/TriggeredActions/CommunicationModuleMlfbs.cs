/*
 * Supplies the RFID-specific inputs of the shared communication-module action: which reader value
 * to use and which modules belong to it. It reruns on reader or connection type changes. A hidden
 * or empty reader option gives null here, and a null reader gives an empty module list.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class CommunicationModuleMlfbs
        : CommunicationModuleMlfbsBase
    {
        #region Constructors

        public CommunicationModuleMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        { }

        #endregion Constructors

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                yield return "ConnectionType";
            }
        }

        /// <summary>
        /// readerMlfb is null when no usable reader is selected. Returning an empty sequence here
        /// keeps null from ever being passed to the service lookup.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb)
        {
            if (readerMlfb == null)
            {
                return Enumerable.Empty<string>();
            }

            // The module list is materialised with ToList before it is handed to
            // GetSortedCommunicationMlfbs, which returns it in sorted order.
            var communicationModuleMlfbs = ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).ToList();

            return GetSortedCommunicationMlfbs(communicationModuleMlfbs);
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);

            if (!readerMlfbOption.Visible || !readerMlfbOption.HasValue)
            {
                return null;
            }

            return readerMlfbOption.Value;
        }

        #endregion Methods
    }
}
