/*
 * Caps the maximum width of each outside unit while "ET200_PRO" is the selected outside periphery
 * device type. The cap sets both the allowed maximum and the current value.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class MaxWidthEt200ProOption : TriggeredAction
    {
        /// <summary>
        /// Upper bound for both MaxValue and Value of each unit's max-width option.
        /// </summary>
        private const int MaxWidthEt200Pro = 1000;

        public MaxWidthEt200ProOption(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.MaxWidth;
                yield return StructureHelper.NodeNames.PeripheryOutside;
                yield return StructureHelper.NodeNames.Units;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var isAvailable =
                StructureHelper.GetSelectedPeripheryOutsideDeviceType(model) ==
                "ET200_PRO";

            var units =
                StructureHelper.GetAllUnits(model,
                    "DecentralModulesOutside");
            foreach (var unit in units)
            {
                var maxWidthOption = StructureHelper.GetUnitMaxWidthOption(model, unit);
                // When another device type is selected, nothing is written, so a MaxValue set
                // during an earlier ET200_PRO selection stays in place.
                if (!isAvailable) continue;
                maxWidthOption.MaxValue = MaxWidthEt200Pro;
                // Clamps the current value to the cap, for example 1200 becomes 1000, while 800
                // stays at 800.
                if (maxWidthOption.Value > MaxWidthEt200Pro)
                {
                    maxWidthOption.Value = MaxWidthEt200Pro;
                }
            }
        }
    }
}
