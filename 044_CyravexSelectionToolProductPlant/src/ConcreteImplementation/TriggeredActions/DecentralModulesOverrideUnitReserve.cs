using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Gives every unit inside and outside the cabinet the system reserve when the user changes it.
    /// </summary>
    internal class DecentralModulesOverrideUnitReserve : TriggeredAction
    {
        public DecentralModulesOverrideUnitReserve(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Runs only on a user change, so a loaded configuration keeps the values of its units.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => true;

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.System.Reserve; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var systemValue = StructureHelper.GetSystemReserve(model);
            var units = StructureHelper.GetAllUnits(model, StructureNames.DecentralModules.NameInside)
                                       .Concat(StructureHelper.GetAllUnits(model, StructureNames.DecentralModules.NameOutside));
            foreach (var unit in units)
            {
                StructureHelper.GetUnitReserveOption(model, unit).Value = systemValue;
            }
        }
    }
}
