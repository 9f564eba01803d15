/*
 * Refreshes the module-type option of every module row. Subclasses supply the rows and compute the
 * allowed values for each row, and SetAvailableValuesAndSelectValue from TriggeredAction applies
 * them. Execute ignores changedOptions and reprocesses all rows on every call.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal abstract class ModuleTypesBaseTriggeredAction : TriggeredAction
    {
        /// <summary>
        /// Called once per row, with the same model passed to Execute.
        /// </summary>
        protected abstract IEnumerable<string> GetAvailableValues(IGraph model,
            UserSelectionConfiguratorListElement moduleRow);

        protected abstract IEnumerable<UserSelectionConfiguratorListElement> GetAllModuleRows(IGraph model);

        protected ModuleTypesBaseTriggeredAction(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var moduleRow in GetAllModuleRows(model))
            {
                var moduleType = StructureHelper.GetModuleTypeOption(model, moduleRow);
                var availableValues = GetAvailableValues(model, moduleRow);
                SetAvailableValuesAndSelectValue(moduleType, availableValues);
            }
        }
    }
}
