/*
 * Reads and writes a unit's connect-to choice. The option's value holds the target's tree id, and
 * a separate id can be stored in the option's Properties under "UnitToConnectToId". Lookups
 * resolve the option value back to a composition node in the model. They can also go the other
 * way, finding the outside decentral units whose own choice points at a given unit.
 * HasEt200SpAndAl and IsConnectedToEt200Al combine this reverse lookup with the selected inside
 * and outside periphery device types.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    internal class UnitConnectionHelper
    {
        public static void SetCompositionToConnectToId(UserSelectionConfiguratorOptionalString unitToConnectToOption, string id)
        {
            unitToConnectToOption.Properties["UnitToConnectToId"] = id;
        }

        public static string GetCompositionToConnectToId(UserSelectionConfiguratorOptionalString unitToConnectToOption)
        {
            // A missing key gives null rather than throwing; a stored value that is not a string
            // makes the cast throw InvalidCastException.
            if (unitToConnectToOption.Properties.ContainsKey("UnitToConnectToId"))
            {
                return (string)unitToConnectToOption.Properties["UnitToConnectToId"];
            }

            return null;
        }

        /// <summary>
        /// Resets all four pieces together: the bool is turned off, the option is hidden, its value
        /// is cleared and the stored id is removed. Leaving the id in place would let
        /// GetCompositionToConnectToId still report the old target.
        /// </summary>
        public static void ClearUnitToConnectToOption(UserSelectionConfiguratorOptionalBool connectToUnitOption,
            UserSelectionConfiguratorOptionalString unitToConnectToOption)
        {
            connectToUnitOption.Value = false;
            unitToConnectToOption.Visible = false;
            unitToConnectToOption.ClearValue();
            unitToConnectToOption.Properties.TryRemove("UnitToConnectToId");
        }

        public static IEnumerable<UserSelectionConfiguratorListElement> GetConnectedUnits(IGraph model,
            UserSelectionConfiguratorListElement unitToConnectTo)
        {
            // Only units on the outside page are candidates, and the filter runs again each time
            // the result is enumerated.
            var allDecentralUnits = StructureHelper.GetAllUnits(model, "DecentralModulesOutside");

            return allDecentralUnits.Where(unit => IsConnectedToUnit(model, unit, unitToConnectTo));
        }

        public static UserSelectionConfiguratorComposition GetSelectedCompositionToConnectTo(IGraph model,
            UserSelectionConfiguratorOptionalString unitToConnectToOption)
        {
            // A hidden option counts as no choice even if it still holds a value. Otherwise the
            // method returns the first composition node whose TreeId equals the value, or null if
            // none does.
            if (!unitToConnectToOption.Visible || !unitToConnectToOption.HasValue)
            {
                return null;
            }

            return
                model.Nodes.OfType<UserSelectionConfiguratorComposition>()
                    .FirstOrDefault(unitInside => unitInside.TreeId == unitToConnectToOption.Value);
        }

        public static bool HasEt200SpAndAl(IGraph model)
        {
            bool isEt200SpMaster = StructureHelper.GetSelectedPeripheryInsideDeviceType(model) == "ET200_SP";
            bool isEt200AlMaster = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model) == "ET200_AL";

            return isEt200SpMaster && isEt200AlMaster;
        }

        private static bool IsConnectedToUnit(IGraph model, UserSelectionConfiguratorListElement connectedUnit,
            UserSelectionConfiguratorListElement unitToConnectTo)
        {
            var unitOutsideUnitToConnectToOption = StructureHelper.GetUnitToConnectToOption(model, connectedUnit);

            // Uses the same visibility rule as GetSelectedCompositionToConnectTo, so a hidden
            // option never counts as a connection, whatever value it holds.
            return unitOutsideUnitToConnectToOption.Visible &&
                   unitOutsideUnitToConnectToOption.ValueIsEqualTo(unitToConnectTo.TreeId);
        }

        public static bool IsConnectedToEt200Al(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            // The && short-circuits, so connected units are enumerated only when the inside type
            // is ET200_SP and the outside type is ET200_AL. Any stops at the first connected unit.
            return HasEt200SpAndAl(model) && GetConnectedUnits(model, unit).Any();
        }
    }
}
