using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Shows the panel options that fit the chosen placement, on the central page and on every unit:
    /// a stationary panel chooses its panel type, and for a comfort panel its input type; a mobile
    /// panel chooses whether it has a cable.
    /// </summary>
    internal class PanelOptionVisibility : TriggeredAction
    {
        public PanelOptionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureNames.PlantConfiguration;
                yield return StructureNames.DecentralModules.Units;
                yield return StructureNames.Panels.PanelPlacement;
                yield return StructureNames.Panels.PanelType;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var panelComposition in PanelStructureHelper.GetAllPanelCompositions(model, true))
            {
                var placementOption = PanelStructureHelper.GetPanelPlacementOption(model, panelComposition);
                var isStationary = placementOption.ValueIsEqualTo("PlantConfigurator.Panels.Stationary");
                var isMobile = placementOption.ValueIsEqualTo("PlantConfigurator.Panels.Mobile");

                var panelTypeOption = PanelStructureHelper.GetPanelTypeOption(model, panelComposition);
                panelTypeOption.Visible = isStationary;
                PanelStructureHelper.GetPanelInputTypeOption(model, panelComposition).Visible =
                    isStationary && panelTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.ComfortPanel");
                PanelStructureHelper.GetPanelCableOption(model, panelComposition).Visible = isMobile;
            }
        }
    }
}
