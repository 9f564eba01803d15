/*
 * Defines a system-triggered action bound to the ReaderMlfb option, handing its service wrapper,
 * model initializer, solution graph and current device unchanged to the common base class.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class ShowDirectSwitchConnection : CommonSystemTriggeredAction
    {
        public ShowDirectSwitchConnection(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// Triggers is an iterator, so the sequence is rebuilt lazily on each enumeration and
        /// yields exactly one key; no other option name triggers this action.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
        }
    }
}
