/*
 * Supplies the RFID-specific pieces of a shared cable-selection base class. It reports five
 * trigger names and supplies the reader article number from the RFID model structure. It also adds
 * one extra unassembled cable when a foreign IO-Link master connection is paired with a reader in
 * the "ReaderRf200" article group. The three methods are protected overrides that serve as hooks
 * on the base class. They only read the model and the service wrapper and never write to either.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using Common;
    using Common.TriggeredActions;
    using Core;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Helper;
    using ValueObjects;
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class NonModuleConnectionCables : NonModuleConnectionCablesBase
    {
        public NonModuleConnectionCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, Business.SelectionTool.Model.ISolutionGraph solutionGraph, Business.SelectionTool.Model.Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                yield return "ConnectionType";
                yield return "NonModuleConnection";
                yield return "UsePreassembledCable";
                yield return "ReaderCommunicationType";
            }
        }

        /// <summary>
        /// Yields every cable the base produces, in the base's order, and then appends the IO-Link
        /// master cable when both conditions hold. The sequence is lazy, so the article-group
        /// lookup runs only when enumeration reaches this point.
        /// </summary>
        protected override IEnumerable<ForeignArticleData> GetForeignUnassembledCables(string nonModuleConnectionType, string readerMlfb)
        {
            foreach (var cable in base.GetForeignUnassembledCables(nonModuleConnectionType, readerMlfb))
            {
                yield return cable;
            }

            // The connection type must match this key exactly. Any other connection type skips the
            // extra cable, even with an RF200 reader.
            if (nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster"
                && ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, "ReaderRf200"))
            {
                yield return CommonConstants.ForeignArticleDatas.UnassembledCableIoLinkMaster;
            }
        }

        protected override string GetNonModuleConnectionType(IGraph model)
        {
            // Empty strings from the base come back as null, so callers only have to test for
            // null.
            var connectionType = base.GetNonModuleConnectionType(model);
            if (!string.IsNullOrEmpty(connectionType)) return connectionType;
            return null;
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            var mlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            // Returns null when the reader option is hidden or has no value, so a value left on a
            // hidden option is not used for cable selection.
            return !mlfbOption.Visible || !mlfbOption.HasValue ? null : mlfbOption.Value;
        }
    }
}
