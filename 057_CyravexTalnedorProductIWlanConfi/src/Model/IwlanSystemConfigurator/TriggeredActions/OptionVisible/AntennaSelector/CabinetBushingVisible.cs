/*
 * Decides, for each antenna composition touched by a change, whether the cabinet-bushing option is
 * shown, and clears it when hidden. Execute runs an access-point pass and a client pass. Each pass
 * collects the affected antenna compositions and the placement option that matches the pass, then
 * hands each pair to SetCabinetBushingVisible. The bushing shows only when an antenna is chosen,
 * the placement is cabinet and the montage type is remote. All state lives in the option objects
 * of the graph, and the class keeps none of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.AntennaSelector
{
    internal class CabinetBushingVisible : IwlanTriggeredActionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CabinetBushingVisible"/> class.
        /// </summary>
        /// <param name="serviceWrapper">The service wrapper.</param>
        /// <param name="modelInitializer">The model initializer.</param>
        public CabinetBushingVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the triggers.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            // The names are yielded lazily in this fixed order, and nothing is cached, so each
            // enumeration rebuilds the sequence.
            get
            {
                yield return "Antenna";
                yield return "MontageType";
                yield return "PlacementOption";
                yield return "Placement";
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions">The changed options.</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            
            // Materialises the changed options once, reusing the caller's list when it already is
            // one, because both AnyOption checks and both composition lookups scan them. A null
            // argument makes ToList throw ArgumentNullException.
            var useEntries = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                             changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(useEntries))
            {
                // True selects the access-point compositions here, and the client pass below
                // passes false.
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, true);

                var placementOption = IwlanStructureHelper.GetAccessPointPlacementOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    // A missing placement option skips every composition of this pass and leaves
                    // their bushing visibility unchanged.
                    if (antennaComposition != null && placementOption != null)
                    {
                        SetCabinetBushingVisible(model, antennaComposition, placementOption);
                    }
                }
            }

            // This is a separate if, not an else, so a change set holding both an access point and
            // a client updates both groups.
            if (IwlanStructureHelper.AnyOptionIsClient(useEntries ))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, false);

                var placementOption = IwlanStructureHelper.GetClientPlacementOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    if (antennaComposition != null && placementOption != null)
                    {
                        SetCabinetBushingVisible(model, antennaComposition, placementOption);
                    }
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the cabinet bushing visible.
        /// </summary>
        /// <param name="antennaComposition">The antenna composition.</param>
        /// <param name="placement">The placement.</param>
        private static void SetCabinetBushingVisible(
                                                     IGraph model, 
                                                     UserSelectionConfiguratorListElement antennaComposition, 
                                                     UserSelectionConfiguratorOptionalString placement)
        {
            // The cabinet-bushing lookup is the same in both passes; only the placement option
            // passed in differs.
            var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaComposition);
            var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var antennaMontageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antennaComposition);

            // The placement counts only when it is shown, set and exactly the cabinet key, so a
            // hidden placement yields false whatever its value.
            var placementVisible = placement.Visible && placement.HasValue && placement.Value == "IwlanConfigurator.Placement.Cabinet";
            var montageTypeVisible = antennaMontageTypeOption.Visible && antennaMontageTypeOption.HasValue && antennaMontageTypeOption.Value == "IwlanConfigurator.AntennaSelector.MontageType.Remote";

            // Example: an antenna that is chosen and shown, placement Cabinet and montage Remote
            // give true. Switching the montage to any other key, or clearing the antenna, gives
            // false.
            cabinetBushingOption.Visible = antennaOption.Visible && antennaOption.HasValue && placementVisible && montageTypeVisible;

            // Hiding also resets the value to false, so a bushing ticked earlier is not left
            // selected while it is hidden.
            if (!cabinetBushingOption.Visible)
            {
                cabinetBushingOption.Value = false;
            }
        }
        #endregion
    }
}
