/*
 * Sets whether the temperature option of every module row is shown. Rows of inside units show it
 * only when the inside periphery maps to the device type tested by isEt200Sp and the row's module
 * type is an analog input. Rows of the central modules page and of outside units always hide it.
 * The triggers include both module lists, so newly added rows are handled as well as changed types
 * and peripheries.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Shows the temperature capture option of a module row inside the cabinet for analog input
    /// modules on ET200_SP, whose base units can capture the terminal temperature. The rows of the
    /// central modules and of the units outside hide the option.
    /// </summary>
    internal class DecentralModulesTemperatureOptionVisibility : TriggeredAction
    {
        public DecentralModulesTemperatureOptionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.ModuleRow.ModuleType;
                yield return StructureNames.System.PeripheryInside;
                yield return StructureNames.CentralModules.Modules;
                yield return StructureNames.Unit.UnitModules;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Read once for all rows. Because of the && below, the module type is only looked up
            // when this is true.
            var isEt200Sp = StructureHelper.GetSelectedPeripheryInsideDeviceType(model) == "ET200_SP";
            foreach (var moduleRow in StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameInside))
            {
                // Rows whose type changes away from analog input are hidden again on the next run,
                // since every inside row is assigned each time.
                StructureHelper.GetTemperatureOption(model, moduleRow).Visible = isEt200Sp && IsAnalogInput(model, moduleRow);
            }

            // The central rows come from the central modules list in order, followed by the
            // outside unit rows; none of them can show the option.
            var otherModuleRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, StructureHelper.GetCentralModulesList(model))
                                                                     .Concat(StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameOutside));
            foreach (var moduleRow in otherModuleRows)
            {
                StructureHelper.GetTemperatureOption(model, moduleRow).Visible = false;
            }
        }

        /// <summary>
        /// Both the pure analog input type and the mixed analog input/output type count; any other
        /// module type gives false.
        /// </summary>
        private static bool IsAnalogInput(IGraph model, UserSelectionConfiguratorListElement moduleRow)
        {
            var moduleTypeOption = StructureHelper.GetModuleTypeOption(model, moduleRow);
            return moduleTypeOption.ValueIsEqualTo("PlantConfigurator.ModuleTypes.AnalogInput") ||
                   moduleTypeOption.ValueIsEqualTo("PlantConfigurator.ModuleTypes.AnalogInputOutput");
        }
    }
}
