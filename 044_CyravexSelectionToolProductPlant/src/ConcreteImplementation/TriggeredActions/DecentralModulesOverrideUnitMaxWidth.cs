using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Gives every unit inside and outside the cabinet the system maximum width when the user changes it.
    /// </summary>
    internal class DecentralModulesOverrideUnitMaxWidth : TriggeredAction
    {
        public DecentralModulesOverrideUnitMaxWidth(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Runs only on a user change, so a loaded configuration keeps the values of its units.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => true;

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.System.MaxWidth; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var systemValue = StructureHelper.GetSystemMaxWidth(model);
            var units = StructureHelper.GetAllUnits(model, StructureNames.DecentralModules.NameInside)
                                       .Concat(StructureHelper.GetAllUnits(model, StructureNames.DecentralModules.NameOutside));
            foreach (var unit in units)
            {
                StructureHelper.GetUnitMaxWidthOption(model, unit).Value = systemValue;
            }
        }
    }
}
