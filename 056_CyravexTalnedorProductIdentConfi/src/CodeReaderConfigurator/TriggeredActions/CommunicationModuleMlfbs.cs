/*
 * Supplies the list of communication modules for the selected code reader to the shared
 * CommunicationModuleMlfbsBase, which owns the rest of the option handling.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CommunicationModuleMlfbs : CommunicationModuleMlfbsBase
    {
        public CommunicationModuleMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Reported trigger names, covering the camera-and-lens page, both reader selections and
        /// the connection type.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CameraAndLensPage";
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";
                yield return "ConnectionType";
            }
        }

        /// <summary>
        /// With no reader selected the list is empty. Otherwise the service's modules for that
        /// reader are materialised with ToList and passed to the base sorting helper.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb)
        {
            if (readerMlfb == null) return Enumerable.Empty<string>();

            return GetSortedCommunicationMlfbs(ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).ToList());
        }

        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }
    }
}
