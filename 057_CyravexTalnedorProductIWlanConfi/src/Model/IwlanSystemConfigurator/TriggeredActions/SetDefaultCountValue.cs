/*
 * Ensures the client count has a usable value after the Device option changes.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    internal class SetDefaultCountValue : IwlanTriggeredActionBase
    {
        public SetDefaultCountValue(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "Device"; }
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalInt count = IwlanStructureHelper.GetClientCount(model);

            // Both an empty count and an explicit zero become 1; any other value, including a
            // negative one, is kept.
            if (!count.HasValue || count.Value == 0)
            {
                count.Value = 1;
            }
        }
    }
}
