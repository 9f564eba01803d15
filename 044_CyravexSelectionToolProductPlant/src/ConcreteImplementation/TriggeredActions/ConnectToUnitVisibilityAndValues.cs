/*
 * Keeps the options for linking each outside decentral unit to an inside unit consistent, and does
 * so only when the plant has an outside periphery device type. For every outside unit, Execute
 * runs three steps in a fixed order. SetVisibility first decides whether the target selection is
 * shown. SetAvailableValues then fills the target list from the inside units, but only if the
 * selection is visible. UpdateSelectedValue finally reconciles the chosen value with the
 * composition Id stored on the option. Reordering these steps would let a later step act on stale
 * visibility or on a stale list of available values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class ConnectToUnitVisibilityAndValues : TriggeredAction
    {
        public ConnectToUnitVisibilityAndValues(ServiceWrapper serviceWrapper)
            : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Periphery";
                yield return "PeripheryOutside";
                yield return "ConnectToUnit";
                yield return "UnitName";
                yield return "Units";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            if (!StructureHelper.HasPeripheryOutsideDeviceType(model))
            {
                return;
            }

            var outsideUnits = StructureHelper.GetAllUnits(model, "DecentralModulesOutside");
            foreach (var unit in outsideUnits)
            {
                SetVisibility(model, unit);
                SetAvailableValues(model, unit);
                UpdateSelectedValue(model, unit);
            }
        }

        /// <summary>
        /// Finds the composition that matches the option's current selection and stores its Id on
        /// the option. If no composition matches, the option is left unchanged.
        /// </summary>
        public static void SetIdToSelectedUnit(IGraph model, UserSelectionConfiguratorOptionalString unitToConnectToOption)
        {
            var selectedComposition = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, unitToConnectToOption);
            if (null != selectedComposition)
            {
                UnitConnectionHelper.SetCompositionToConnectToId(unitToConnectToOption, selectedComposition.Id);
            }
        }

        private static void SetVisibility(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            // The connect toggle is shown only when HasEt200SpAndAl is true. The target selection
            // is shown only when the toggle is shown and also set to true; for example, if
            // connection is possible but the toggle is false, the target stays hidden.
            var isUnitConnectionPossible = UnitConnectionHelper.HasEt200SpAndAl(model);
            var connectToUnitOption = StructureHelper.GetConnectToUnitOption(model, unit);
            var unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(model, unit);

            connectToUnitOption.Visible = isUnitConnectionPossible;
            var unitSelectionVisible = isUnitConnectionPossible && connectToUnitOption.ValueIsEqualTo(true);
            unitToConnectToOption.Visible = (unitSelectionVisible);
        }

        private void SetAvailableValues(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            var unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(model, unit);
            // Visibility was set just before in Execute, so a hidden target keeps whatever list it
            // already had.
            if (!unitToConnectToOption.Visible)
            {
                return;
            }
            // The inside units are materialised once so that the TreeId list and the name list
            // below come from the same sequence. Entry i of "AvailableUnitToConnectToNames"
            // therefore names the unit whose TreeId is available value i.
            var unitsInside = StructureHelper.GetAllUnits(model, "DecentralModules").ToList();
            SetAvailableValuesAndSelectValue(unitToConnectToOption,
                unitsInside.Select(unitInside => unitInside.TreeId).ToList());
            var availableValueDescriptions =
                unitsInside.Select(unitInside => StructureHelper.GetSelectedUnitName(model, unitInside));
            unitToConnectToOption.Properties["AvailableUnitToConnectToNames"] =
                new Collections.Generic.ScalarTypeList<string>(availableValueDescriptions);
        }

        private static void UpdateSelectedValue(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            var allUnits = StructureHelper.GetAllUnits(model, "DecentralModules");
            var connectToUnitOption = StructureHelper.GetConnectToUnitOption(model, unit);
            var unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(model, unit);

            // An option with no value cannot link to anything, so both the toggle and the target
            // are cleared.
            if (!unitToConnectToOption.HasValue)
            {
                UnitConnectionHelper.ClearUnitToConnectToOption(connectToUnitOption, unitToConnectToOption);
                return;
            }

            // If there is a value but no stored Id yet, the Id is taken from the current selection
            // and nothing else changes.
            var compositionToConnectToId = UnitConnectionHelper.GetCompositionToConnectToId(unitToConnectToOption);
            if (null == compositionToConnectToId)
            {
                SetIdToSelectedUnit(model, unitToConnectToOption);
                return;
            }

            // The stored Id is looked up among the inside units. A missing unit, or one whose
            // TreeId is not offered, falls through to the reset at the end.
            var compositionToConnectTo =
                allUnits.FirstOrDefault(node => node.Id == compositionToConnectToId);
            if (null != compositionToConnectTo)
            {
                //selected value in options is still valid.
                if (unitToConnectToOption.ValueIsEqualTo(compositionToConnectTo.TreeId))
                {
                    return;
                }

                //Restore option if possible
                if (unitToConnectToOption.AvailableValues.Contains(compositionToConnectTo.TreeId))
                {
                    unitToConnectToOption.Value = compositionToConnectTo.TreeId;
                    return;
                }
            }
            //We have to reset the value.
            UnitConnectionHelper.ClearUnitToConnectToOption(connectToUnitOption, unitToConnectToOption);
        }
    }
}
