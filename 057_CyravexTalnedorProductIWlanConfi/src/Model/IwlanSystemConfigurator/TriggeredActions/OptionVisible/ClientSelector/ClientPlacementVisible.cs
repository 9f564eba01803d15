/*
 * Shows the client placement option only once a positive client count has been entered.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.ClientSelector
{
    internal class ClientPlacementVisible : IwlanTriggeredActionBase
    {
        public ClientPlacementVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Count";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var option = IwlanStructureHelper.GetClientPlacementOption(model);
            var countOption = IwlanStructureHelper.GetClientCount(model);
            // An unset count or a count of 0 hides placement, and a count of 3 shows it. The count
            // option's Visible flag is not consulted.
            option.Visible = countOption.HasValue && countOption.Value > 0;
        }
    }
}
