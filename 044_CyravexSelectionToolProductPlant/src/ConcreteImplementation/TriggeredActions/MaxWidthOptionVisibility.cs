/*
 * Shows each outside unit's max-width option only while "ET200_PRO" is the selected outside
 * periphery device type. It hides the option for any other selection. Every unit under
 * "DecentralModulesOutside" gets the same visibility.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class MaxWidthOptionVisibility : TriggeredAction
    {
        public MaxWidthOptionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.PeripheryOutside;
                yield return StructureHelper.NodeNames.Units;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var selectedDevice = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
            var et200ProSelected = selectedDevice == "ET200_PRO";
            var units =
                StructureHelper.GetAllUnits(model,
                    "DecentralModulesOutside");
            foreach (var unit in units)
            {
                var maxWidthOption = StructureHelper.GetUnitMaxWidthOption(model, unit);
                // Unlike the capping action, this runs for every unit in both cases, so hiding is
                // applied as soon as the device type changes.
                maxWidthOption.Visible = et200ProSelected;
            }
        }
    }
}
