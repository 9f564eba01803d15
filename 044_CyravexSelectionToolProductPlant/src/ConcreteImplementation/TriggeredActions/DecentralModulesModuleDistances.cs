/*
 * Keeps the module distance option of every unit on both decentral pages in step with the
 * periphery type. Inside units always have it hidden. Outside units show it only when the selected
 * outside type is ET200_AL, and they receive the distance choices whether it is shown or not. The
 * choices are the distinct Length values of the PowerCableM8 members in the ET200_AL article
 * group, counting only members that have that property.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Base.Globalization;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    class DecentralModulesModuleDistances : TriggeredAction
    {
        /// <summary>
        /// Holds a deferred query built in the constructor, so the catalog lookups run again each
        /// time it is enumerated.
        /// </summary>
        private readonly IEnumerable<string> _moduleDistances;

        public DecentralModulesModuleDistances(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
            _moduleDistances = CreateModuleDistances();
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Units";
                yield return "PeripheryOutside";
            }
        }

        private IEnumerable<string> CreateModuleDistances()
        {
            // Sorting is done on the doubles before conversion, so 2 comes before 10. The
            // invariant culture fixes the decimal separator of the resulting strings.
            return
                ServiceWrapper.GetArticleGroupMembers("ET200_AL", "PowerCableM8").Where(
                    mlfb => ServiceWrapper.HasProperty(mlfb, "Length")
                ).Select(mlfb => ServiceWrapper.GetDoublePropertyValue(mlfb, "Length")).Distinct().Select(length => length).OrderBy(length => length).Select(InvariantCultureConverter.DoubleToString);
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var units = StructureHelper.GetAllUnits(model, "DecentralModules");
            var unitsOutside = StructureHelper.GetAllUnits(model, "DecentralModulesOutside");

            RefreshUnits(model, false, units);
            RefreshUnits(model, true, unitsOutside);
        }

        private void RefreshUnits(IGraph model, bool isOutside, IEnumerable<UserSelectionConfiguratorListElement> units)
        {
            foreach (var unit in units)
            {
                var moduleDistances = StructureHelper.GetUnitModuleDistanceOption(model, unit);
                var selectedPeripheryType = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
                moduleDistances.Visible = isOutside && (selectedPeripheryType == "ET200_AL");
                // Inside units keep their available values untouched.
                if (isOutside)
                {
                    SetAvailableValuesAndSelectValue(moduleDistances, _moduleDistances);
                }
            }

        }
    }
}
