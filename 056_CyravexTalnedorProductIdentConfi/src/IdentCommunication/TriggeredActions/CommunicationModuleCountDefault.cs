/*
 * Gives the communication module count a default as soon as a module article number is chosen. It
 * runs whenever the CommunicationModuleMlfb option changes.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class CommunicationModuleCountDefault : CommonSystemTriggeredAction
    {
        public CommunicationModuleCountDefault(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationModuleMlfb";
            }
        }

        /// <summary>
        /// A count that is already set is never overwritten. If the module selection is empty, the
        /// count stays as it is and is not cleared. For example, choosing a module while the count
        /// is empty sets it to 1, while choosing a different module keeps an earlier count of 3.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString moduleMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            UserSelectionConfiguratorOptionalInt countOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);
            if (!moduleMlfbOption.HasValue)
            {
                return;
            }

            if (!countOption.HasValue)
            {
                countOption.Value = 1;
            }
        }

    }
}
