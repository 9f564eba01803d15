/*
 * Fills in or renames the unit name options of the periphery and AsInterface unit groups after a
 * relevant option changes. Execute handles each group whose device type is present. For that group
 * it collects the unit name options and the device types the group could formerly have had, then
 * passes both to CreateNamesForUnits. That method gives every empty name a generated one and
 * replaces a set name only when it still follows the generated pattern of a different candidate
 * type; other names are kept. CreateUnitName builds "<type text>_<id>_<n>" with the lowest n no
 * option in the group currently holds.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    class CreateDefaultUnitName : TriggeredAction
    {
        public CreateDefaultUnitName(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Periphery";
                yield return "PeripheryOutside";
                yield return "Units";
                yield return "AsInterface";
                yield return "AsiUnits";
            }
        }

        private void CreateNamesForUnits(IEnumerable<UserSelectionConfiguratorOptionalString> unitNameOptions,
            string deviceType, IEnumerable<string> potentialFormerDeviceTypes)
        {
            // The list is built once, so every CreateUnitName call checks the same option objects,
            // whose values change as names are assigned. Names given earlier in the loop are
            // therefore skipped by later ones.
            var unitNames = unitNameOptions.ToList();
            // Holds the candidate types other than the current one, whose generated names are
            // stale after a type change. If deviceType is not among the candidates, all of them
            // end up here. For the AsInterface group this list is empty, so only blank names are
            // filled.
            var deviceTypeBlacklist =
                potentialFormerDeviceTypes.Except(new List<string>() {deviceType}).ToList();

            foreach (var unitName in unitNames)
            {
                if (unitName.HasValue)
                {
                    foreach (var oldType in deviceTypeBlacklist)
                    {
                        // Only the prefix matters here, because the comparison below strips off
                        // whatever index is chosen for the old type.
                        var typeName = CreateUnitName(oldType, unitNames);

                        // Example: with type text "A" and id "U", a current "A_U_7" and a
                        // generated "A_U_1" both trim to "A_U_", so the name counts as one
                        // generated for the old type and is replaced.
                        if (EqualExceptForTrailingDigits(unitName.Value, typeName))
                        {
                            unitName.Value = CreateUnitName(deviceType, unitNames);

                            // One matching old type is enough; the rest are not checked.
                            break;
                        }
                    }
                    // A set name that matches no old type is left unchanged.
                    continue;
                }
                unitName.Value = CreateUnitName(deviceType, unitNames);
            }
        }

        /// <summary>
        /// Tries i = 1, 2, 3 … and returns the first "&lt;type text&gt;_&lt;id&gt;_&lt;i&gt;" that
        /// no option currently holds. For example, it returns i = 3 when the names ending in _1 and
        /// _2 are taken.
        /// </summary>
        private string CreateUnitName(string deviceType, IList<UserSelectionConfiguratorOptionalString> unitNameOptions)
        {
            var id = ServiceWrapper.GetProgramText("PlantConfigurator.UnitNameId");
            var typeName = ServiceWrapper.GetDeviceTypeText(deviceType);

            var newName = id;
            for (var i = 1; i < int.MaxValue; i++)
            {
                newName = $"{typeName}_{id}_{i}";

                if (unitNameOptions.All(option => !option.ValueIsEqualTo(newName)))
                {
                    break;
                }
            }

            return newName;
        }

        /// <summary>
        /// Removes every trailing decimal digit from both strings before comparing, so "_12" and
        /// "_3" endings count as equal.
        /// </summary>
        private static bool EqualExceptForTrailingDigits(string value1, string value2)
        {
            var trimCharacters = "0123456789".ToCharArray();
            return value1.TrimEnd(trimCharacters) == value2.TrimEnd(trimCharacters);
        }

        /// <summary>
        /// Each of the three unit groups is handled independently. The periphery groups are touched
        /// only when their device type is present, and the AsInterface group only when its option
        /// is true.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            if (StructureHelper.HasPeripheryInsideDeviceType(model))
            {
                var selectedType = StructureHelper.GetSelectedPeripheryInsideDeviceType(model);
                // The candidate former types are the mapped device types of every available inside
                // system.
                var availableTypes = GetDeviceTypes(ConstantLists.System.AvailablePeripheryInside);

                var unitNameOptions =
                    StructureHelper.GetAllUnits(model, "DecentralModules").Select(unit =>
                        StructureHelper.GetUnitNameOption(model, unit));
                CreateNamesForUnits(unitNameOptions, selectedType, availableTypes);
            }

            if (StructureHelper.HasPeripheryOutsideDeviceType(model))
            {
                var selectedType = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
                var availableTypes = GetDeviceTypes(ConstantLists.System.AvailablePeripheryOutside);

                var unitNameOptions =
                    StructureHelper.GetAllUnits(model, "DecentralModulesOutside").Select(unit =>
                        StructureHelper.GetUnitNameOption(model, unit));
                CreateNamesForUnits(unitNameOptions, selectedType, availableTypes);
            }

            if (StructureHelper.GetAsInterfaceOption(model).ValueIsEqualTo(true))
            {
                var availableTypes = new List<string>() { "AsInterface" };

                var unitNameOptions =
                    StructureHelper.GetAllAsiUnits(model).Select(unit =>
                        StructureHelper.GetAsiUnitNameOption(model, unit));
                CreateNamesForUnits(unitNameOptions, "AsInterface", availableTypes);

            }

        }

        /// <summary>
        /// Maps system names to device types, dropping any system that has no entry in the mapping.
        /// </summary>
        private static IEnumerable<string> GetDeviceTypes(IEnumerable<string> availablePeriphery)
        {
            return availablePeriphery.Where(DatabaseMappings.SystemToDeviceType.ContainsKey).
                Select(deviceType => DatabaseMappings.SystemToDeviceType[deviceType]);
        }
    }
}
