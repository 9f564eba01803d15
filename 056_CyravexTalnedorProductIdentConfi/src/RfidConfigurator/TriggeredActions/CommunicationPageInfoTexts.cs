/*
 * Adapts the shared communication page info-text action to the RFID model by reporting which
 * reader article is selected. Its only own logic is GetReaderMlfb, which returns the reader
 * option's value, or null when that option is hidden or has no value. The five trigger names
 * decide which option changes rerun the action.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class CommunicationPageInfoTexts
        : CommunicationPageInfoTextsBase
    {
        #region Constructors

        public CommunicationPageInfoTexts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        { }

        #endregion Constructors

        #region Methods

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                yield return "CommunicationModuleMlfb";
                yield return "ConnectionType";
                yield return "NonModuleConnection";
                yield return "IdentTransponderDevice";
            }
        }

        /// <summary>
        /// A hidden reader option counts as no selection even if it still holds a value, so an
        /// out-of-view selection is never reported as the reader.
        /// </summary>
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
