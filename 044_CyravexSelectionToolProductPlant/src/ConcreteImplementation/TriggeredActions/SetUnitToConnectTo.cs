/*
 * Re-checks the connection target of every outside decentral module whenever a unit-to-connect-to
 * option changes. A target that resolves to a composition has that composition's id written back
 * to the option. A target that does not resolve has both connection options cleared.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class SetUnitToConnectTo : TriggeredAction
    {
        #region Konstruktoren

        public SetUnitToConnectTo(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        #endregion

        #region Eigenschaften

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureHelper.UnitToConnectToId; }
        }

        #endregion

        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Without an outside periphery type, the outside units are left untouched.
            if (!StructureHelper.HasPeripheryOutsideDeviceType(model))
            {
                return;
            }
            // Walks every unit under the outside decentral-modules list, not only the one whose
            // option changed.
            foreach (UserSelectionConfiguratorListElement decentralModuleOutside in StructureHelper.GetAllUnits(model, StructureNames.DecentralModules.NameOutside))
            {
                UserSelectionConfiguratorOptionalBool connectToUnitOption = StructureHelper.GetConnectToUnitOption(model, decentralModuleOutside);
                UserSelectionConfiguratorOptionalString unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(model, decentralModuleOutside);
                // Resolves the option's current selection to a composition in the model; null
                // means the selection does not match one.
                UserSelectionConfiguratorComposition selectedComposition = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, unitToConnectToOption);
                if (selectedComposition != null)
                {
                    // Stores the resolved composition's id in the option through
                    // UnitConnectionHelper.
                    UnitConnectionHelper.SetCompositionToConnectToId(unitToConnectToOption, selectedComposition.Id);
                }
                else
                {
                    // Both the connect flag and the target option are passed, so they are reset
                    // together.
                    UnitConnectionHelper.ClearUnitToConnectToOption(connectToUnitOption, unitToConnectToOption);
                }
            }
        }

        #endregion
    }
}
