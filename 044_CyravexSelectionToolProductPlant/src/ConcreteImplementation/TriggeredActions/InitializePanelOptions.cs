/*
 * Initializes the panel placement, panel type and panel input type options of the central page and
 * of units. A change of PlantConfiguration initializes the central page with the inside
 * placements. Every changed unit list initializes all of its child units: the DecentralModules
 * list uses the inside placements and any other list uses the outside placements. Each option
 * receives its value list through the base SetAvailableValuesAndSelectValue.
 */
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    class InitializePanelOptions : TriggeredAction
    {
        public InitializePanelOptions(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "PlantConfiguration";
                yield return "Units";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The sequence is reused if it already is a list, so it is enumerated only once for
            // both passes below.
            var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();
            if (changedOptionsList.Any(option => option.Name == "PlantConfiguration"))
            {
                var centralComposition = UserSelectionStructureHelper.GetPage(model, "CentralModules");
                InitializeOptions(model, centralComposition, ConstantLists.Panels.PanelPlacementsInside);
            }
            // Set PanelPlacement, PanelType and PanelInputType
            foreach (var list in changedOptionsList.OfType<UserSelectionConfiguratorList>())
            {
                // The list's parent is read as a composition, and its name decides which placement
                // set the units get.
                var parent = (UserSelectionConfiguratorComposition) UserSelectionConfiguratorHelper.GetParent(model, list);
                var availablePlacements = parent.Name == "DecentralModules"
                    ? ConstantLists.Panels.PanelPlacementsInside
                    : ConstantLists.Panels.PanelPlacementsOutside;

                // Every child of a changed list goes through InitializeOptions, not just newly
                // added units.
                var units = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list);
                foreach (var unit in units)
                {
                    InitializeOptions(model, unit, availablePlacements);
                }
            }
        }

        /// <summary>
        /// Callers differ only in the placement list; the type and input type lists are always the
        /// fixed constants.
        /// </summary>
        private void InitializeOptions(IGraph model, UserSelectionConfiguratorComposition parent, IEnumerable<string> availablePlacements)
        {
            var placements = PanelStructureHelper.GetPanelPlacementOption(model, parent);
            SetAvailableValuesAndSelectValue(placements, availablePlacements);

            var types = PanelStructureHelper.GetPanelTypeOption(model, parent);
            SetAvailableValuesAndSelectValue(types, ConstantLists.Panels.PanelTypes);

            var inputTypes = PanelStructureHelper.GetPanelInputTypeOption(model, parent);
            SetAvailableValuesAndSelectValue(inputTypes, ConstantLists.Panels.PanelInputTypes);
        }
    }
}
