/*
 * Adapts the shared communication-page info-text action to the code reader configurator: it
 * supplies the trigger names and the selected reader, and CommunicationPageInfoTextsBase does the
 * remaining work.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CommunicationPageInfoTexts : CommunicationPageInfoTextsBase
    {
        public CommunicationPageInfoTexts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Reported trigger names: besides the page and both reader selections, the chosen
        /// communication module, the connection type and the non-module connection.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CameraAndLensPage";
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";
                yield return "CommunicationModuleMlfb";
                yield return "ConnectionType";
                yield return "NonModuleConnection";
            }
        }

        /// <summary>
        /// The same mobile-or-stationary lookup used by the other communication actions here.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }
    }
}
