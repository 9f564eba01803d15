/*
 * Extends the shared list of non-module connection cables. It re-runs when the connection type,
 * the non-module connection or the preassembled-cable choice changes. It adds one extra
 * unassembled cable when a reader of one particular group is connected through a foreign IO-Link
 * master.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationNonModuleConnectionCables : NonModuleConnectionCablesBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _currentDevice;

        /// <summary>
        /// Both values go to the base class and are also kept here for GetReaderMlfb.
        /// </summary>
        public IdentCommunicationNonModuleConnectionCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ConnectionType";
                yield return "NonModuleConnection";
                yield return "UsePreassembledCable";
            }
        }

        /// <summary>
        /// All base entries are yielded first, in their order. The IO-Link master unassembled cable
        /// is appended only when both conditions hold. A reader outside group ReaderRf200, or any
        /// other connection type, gets just the base list. Everything is lazy, so the base method
        /// runs only when the result is enumerated.
        /// </summary>
        protected override IEnumerable<ForeignArticleData> GetForeignUnassembledCables(string nonModuleConnectionType, string readerMlfb)
        {
            foreach (var foreignArticleData in base.GetForeignUnassembledCables(nonModuleConnectionType, readerMlfb))
            {
                yield return foreignArticleData;
            }
            if (nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster"
                && ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, "ReaderRf200"))
            {
                yield return CommonConstants.ForeignArticleDatas.UnassembledCableIoLinkMaster;
            }
        }

        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);
    }
}
