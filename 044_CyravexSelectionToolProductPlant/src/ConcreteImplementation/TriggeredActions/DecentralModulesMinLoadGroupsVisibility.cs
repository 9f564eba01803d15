using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Shows the minimum number of load groups only when the inside periphery is ET200_SP, the only
    /// station built with load groups; the outside option is always hidden.
    /// </summary>
    internal class DecentralModulesMinLoadGroupsVisibility : TriggeredAction
    {
        public DecentralModulesMinLoadGroupsVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.System.PeripheryInside;
                yield return StructureNames.System.PeripheryOutside;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            StructureHelper.GetMinLoadGroupsOption(model, StructureNames.DecentralModules.NameInside).Visible =
                StructureHelper.GetSelectedPeripheryInsideDeviceType(model) == "ET200_SP";
            StructureHelper.GetMinLoadGroupsOption(model, StructureNames.DecentralModules.NameOutside).Visible = false;
        }
    }
}
