/*
 * Hides the communication module count option whenever the CommunicationPage trigger fires.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    /// <summary>
    /// Ident has a fixed count of Communication modules (1)
    /// </summary>
    class HideCommunicationCountOption : IdentTriggeredActionBase
    {
        public HideCommunicationCountOption(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "CommunicationPage"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only visibility changes here, and the count value stays as it was.
            // CommunicationModuleCountDefault fills that value with 1 once a module is chosen,
            // even though the user never sees the option.
            CommonStructureHelper.GetCommunicationModuleCountOption(model).Visible = false;
        }
    }
}
