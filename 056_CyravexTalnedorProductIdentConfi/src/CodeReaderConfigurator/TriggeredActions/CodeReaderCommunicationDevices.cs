/*
 * Specialises the shared communication-devices action for code readers by supplying its trigger
 * names and the reader identifier; all other behaviour comes from IdentCommunicationDevices.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CodeReaderCommunicationDevices : IdentCommunicationDevices
    {
        public CodeReaderCommunicationDevices(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// Reported trigger names: the stationary and the mobile reader selection.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";
            }
        }

        /// <summary>
        /// Hands the base class whichever reader is selected, mobile or stationary, as chosen by
        /// CodeReaderHelper.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model)
        {
            return CodeReaderHelper.GetSelectedMobileOrStationaryReader(model);
        }
    }
}
