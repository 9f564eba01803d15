/*
 * Overwrites the panel type of the central page and of every unit on both decentral pages when the
 * control device type changes. S7_1200 sets the BasicPanel value and S7_1500 the ComfortPanel
 * value. Any other control type leaves all panel types as they are.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    class OverrideDefaultPanelType : TriggeredAction
    {
        public OverrideDefaultPanelType(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Marks this action to run only on user changes.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => true;

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Control";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var selectedDeviceType = StructureHelper.GetSelectedControlDeviceType(model);
            switch (selectedDeviceType)
            {
                // Both cases write to the same three targets and differ only in the value.
                case "S7_1200":
                    var mlfb = "PlantConfigurator.Panels.BasicPanel";
                    var page = UserSelectionStructureHelper.GetPage(model, "CentralModules");
                    SetNewValue(model, page, mlfb);

                    SetNewValueForUnits(model, mlfb, "DecentralModules");
                    SetNewValueForUnits(model, mlfb, "DecentralModulesOutside");
                    break;

                case "S7_1500":
                    mlfb = "PlantConfigurator.Panels.ComfortPanel";
                    page = UserSelectionStructureHelper.GetPage(model, "CentralModules");
                    SetNewValue(model, page, mlfb);

                    SetNewValueForUnits(model, mlfb, "DecentralModules");
                    SetNewValueForUnits(model, mlfb, "DecentralModulesOutside");
                    break;
            }
        }

        /// <summary>
        /// Assigns the value directly, replacing whatever was chosen before.
        /// </summary>
        private static void SetNewValue(IGraph model, UserSelectionConfiguratorComposition parent,
            string newValue)
        {
            var options = PanelStructureHelper.GetPanelTypeOption(model, parent);
            options.Value = newValue;
        }

        /// <summary>
        /// Applies the value to every unit on the named page; a page with no units changes nothing.
        /// </summary>
        private static void SetNewValueForUnits(IGraph model, string newValue, string pageName)
        {
            var units = StructureHelper.GetAllUnits(model, pageName);
            foreach (var unit in units)
            {
                SetNewValue(model, unit, newValue);
            }
        }
    }
}
