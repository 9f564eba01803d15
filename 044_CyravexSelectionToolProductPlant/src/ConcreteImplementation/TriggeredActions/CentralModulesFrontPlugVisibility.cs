/*
 * Whenever the system control option changes, the central modules' front-plug option is shown only
 * when the selected control device type is S7_1500, and its choices are reset to the front-plug
 * list or to an empty list to match.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CentralModulesFrontPlugVisibility : TriggeredAction
    {
        public CentralModulesFrontPlugVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.System.Control; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var option = model.GetCentralModulesFrontPlugOption();
            var visible = model.GetSelectedControlDeviceType() == "S7_1500";
            option.Visible = visible;
            // A hidden option still has its values replaced, here with the empty list, rather than
            // keeping the front-plug list.
            var availableValues = visible ? ConstantLists.Modules.FrontPlugs : ConstantLists.Empty;
            SetAvailableValuesAndSelectValue(option, availableValues);
        }
    }
}
