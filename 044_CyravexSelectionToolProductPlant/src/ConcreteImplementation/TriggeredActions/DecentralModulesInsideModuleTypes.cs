/*
 * Decides, for each module row of every inside unit, which module types may be chosen. It reads
 * the row's scope and returns a fixed list from ConstantLists, and ModuleTypesBaseTriggeredAction
 * carries out the rest of the run. It reruns only when a module scope changes, and the inside
 * periphery plays no part in the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Sets which module types a module row of a unit inside the cabinet may choose, based on that
    /// row's scope.
    /// </summary>
    internal class DecentralModulesInsideModuleTypes : ModuleTypesBaseTriggeredAction
    {
        public DecentralModulesInsideModuleTypes(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.ModuleRow.ModuleScope; }
        }

        protected override IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model)
        {
            // Rows of all units on the inside decentral page, unit by unit in list order.
            return StructureHelper.GetAllUnitModuleRows(model, StructureNames.DecentralModules.NameInside);
        }

        /// <summary>
        /// The I/O table offers every signal module type, mixed ones included.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, UserSelectionConfiguratorListElement moduleRow)
        {
            var scopeOption = StructureHelper.GetModuleScopeOption(model, moduleRow);
            // Fail-safe rows get only the digital input/output types, I/O rows every signal module
            // type, and other-modules rows the ComTech list.
            switch (scopeOption.Value)
            {
                case Constants.TableNames.FailsafeModulesTable:
                    return ConstantLists.Modules.DigitalInputOutput;
                case Constants.TableNames.IoModulesTable:
                    return ConstantLists.Modules.AllSignalModuleTypes;
                case Constants.TableNames.OtherModulesTable:
                    return ConstantLists.Modules.ComTech;
                default:
                    // Any scope besides the three table names reaches here and throws, with the
                    // value in the message.
                    throw new ArgumentOutOfRangeException("Value", scopeOption.Value, string.Format("Invalid value of scope (VALUE: {0})", scopeOption.Value));
            }
        }
    }
}
