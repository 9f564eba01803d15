/*
 * When a module row's scope changes, the module-type choices of every row in the central modules'
 * Modules list are refilled. The base action supplies the loop, and this class supplies the rows
 * and the value list for each scope.
 */
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CentralModulesModuleTypes : ModuleTypesBaseTriggeredAction
    {
        public CentralModulesModuleTypes(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get { yield return "ModuleScope"; }
        }

        protected override IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model)
        {
            var list = UserSelectionStructureHelper.GetListOnPage(model, StructureNames.CentralModules.Name, "Modules");
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list);
        }

        protected override IEnumerable<string> GetAvailableValues(IGraph model, UserSelectionConfiguratorListElement moduleRow)
        {
            var scopeOption = model.GetModuleScopeOption(moduleRow);
            // Failsafe scope offers only digital input/output types, the IoModules table offers
            // all input/output types, and other modules get the ComTech list.
            switch (scopeOption.Value)
            {
                case Constants.TableNames.FailsafeModulesTable:
                    return ConstantLists.Modules.DigitalInputOutput;
                case "PlantConfigurator.TableNames.IoModules":
                    return ConstantLists.Modules.InputOutput;
                case Constants.TableNames.OtherModulesTable:
                    return ConstantLists.Modules.ComTech;
                default:
                    // The exception message carries the scope value that matched no case.
                    throw new ArgumentOutOfRangeException("Value", scopeOption.Value, string.Format("Invalid value of scope (VALUE: {0})", scopeOption.Value));
            }
        }
    }
}
