using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Offers the connection type of a module row inside the cabinet when the inside periphery is
    /// ET200_SP, whose base units come with or without AUX terminals: signal modules choose their
    /// conductor connection, all other modules choose AUX terminals directly. The rows of the
    /// central modules and of the units outside hide the option.
    /// </summary>
    internal class DecentralModulesConnectionTypes : TriggeredAction
    {
        public DecentralModulesConnectionTypes(ServiceWrapper serviceWrapper) : base(serviceWrapper)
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
            var isEt200Sp = StructureHelper.GetSelectedPeripheryInsideDeviceType(model) == "ET200_SP";
            foreach (var moduleRow in StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameInside))
            {
                SetConnectionTypes(model, moduleRow, isEt200Sp);
            }

            var otherModuleRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, StructureHelper.GetCentralModulesList(model))
                                                                     .Concat(StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameOutside));
            foreach (var moduleRow in otherModuleRows)
            {
                SetConnectionTypes(model, moduleRow, false);
            }
        }

        /// <summary>
        /// A hidden connection type keeps no value.
        /// </summary>
        private void SetConnectionTypes(IGraph model, UserSelectionConfiguratorListElement moduleRow, bool hasBaseUnits)
        {
            var connectionTypeOption = StructureHelper.GetConnectionTypeOption(model, moduleRow);
            var moduleTypeOption = StructureHelper.GetModuleTypeOption(model, moduleRow);
            connectionTypeOption.Visible = hasBaseUnits && moduleTypeOption.HasValue;
            if (!connectionTypeOption.Visible)
            {
                SetAvailableValuesAndSelectValue(connectionTypeOption, ConstantLists.Empty);
                return;
            }

            var availableValues = ConstantLists.Modules.AllSignalModuleTypes.Contains(moduleTypeOption.Value)
                ? ConstantLists.Modules.ConductorConnectionTypes
                : ConstantLists.Modules.AuxOptions;
            SetAvailableValuesAndSelectValue(connectionTypeOption, availableValues);
        }
    }
}
