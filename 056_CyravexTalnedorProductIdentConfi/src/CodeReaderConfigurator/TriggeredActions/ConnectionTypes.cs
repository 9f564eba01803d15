/*
 * Supplies the code reader's answers to the shared connection type logic in ConnectionTypesBase.
 * It names the triggering page and reader selections, returns the selected mobile or stationary
 * reader, and asks ServiceWrapper whether that reader has communication modules, the foreign
 * IO-Link master option or any non-module connection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class ConnectionTypes : ConnectionTypesBase
    {
        public ConnectionTypes(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
          : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers 
        {
            get
            {
                yield return CodeReaderStructureNames.CameraAndLensPage.Name;
                // These literals match CameraAndLensPage.CodeReaderMlfb and
                // SystemPage.MobileCodeReaderMlfb in value but are written out, so a rename of
                // those constants does not reach them.
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";
            }
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }

        protected override bool HasCommunicationModules(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).Any();
        }

        protected override bool HasIoLink(IGraph model, string readerMlfb)
        {
            // The key is the RFID root name, the communication page name and NonModuleConnection
            // joined by dots, followed by ForeignIoLinkMaster; only an exact match counts.
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb).Contains("RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster");
        }

        protected override bool HasNonModuleConnections(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb).Any();
        }
    }
}
