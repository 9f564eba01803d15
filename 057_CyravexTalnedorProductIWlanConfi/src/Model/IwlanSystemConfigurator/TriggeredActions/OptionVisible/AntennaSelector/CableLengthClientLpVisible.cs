/*
 * Shows or hides the client LP cable-length option for each affected antenna composition. Execute
 * runs an access-point pass and a client pass, pairing each affected composition with that pass's
 * device option and calling SetClientLpCableLengthVisible for non-null pairs. The length appears
 * only when a device is chosen, the cabinet bushing is not set true, and placed-outside is shown
 * and true. Only Visible is written, so a hidden length keeps its value.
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
    internal class CableLengthClientLpVisible : IwlanTriggeredActionBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CableLengthClientLpVisible" /> class.
        /// </summary>
        /// <param name="serviceWrapper">The service wrapper.</param>
        /// <param name="modelInitializer">The model initializer.</param>
        public CableLengthClientLpVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the triggers.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            // These are the same four names, in the same order, that
            // CableLengthBushingAntennaVisible lists.
            get
            {
                yield return "Device";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
                yield return "ConformalCoating";
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Executes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="changedOptions">The changed options.</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialised once so the checks and lookups below do not enumerate the input
            // repeatedly; null input throws from ToList.
            var useEntries = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                             changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, true);
                // Fetched once per pass; its HasValue decides whether any length in the pass can
                // show.
                var accessPointDeviceOption = IwlanStructureHelper.GetAccessPointOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    // If the device option is missing, the whole pass is skipped; a null
                    // composition skips only itself.
                    if (antennaComposition != null && accessPointDeviceOption != null)
                    {
                        SetClientLpCableLengthVisible(model, antennaComposition, accessPointDeviceOption);
                    }
                }
            }

            // This is an independent if, so a change with both an access point and a client runs
            // both passes.
            if (IwlanStructureHelper.AnyOptionIsClient(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, false);
                var clientDeviceOption = IwlanStructureHelper.GetClientOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    if (antennaComposition != null && clientDeviceOption != null)
                    {
                        SetClientLpCableLengthVisible(model, antennaComposition, clientDeviceOption);
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        
        /// <summary>
        /// The bushing is read only for its value, and placed-outside for both visibility and
        /// value.
        /// </summary>
        private void SetClientLpCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition,
                                                        UserSelectionConfiguratorOptionalString deviceOption)
        {
            var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var clientIsPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var cableLengthOption = IwlanStructureHelper.GetClientLpCableLengthOption(model, antennaComposition);

            // An unchosen device hides the length, and the value stays as it was.
            if (!deviceOption.HasValue)
            {
                cableLengthOption.Visible = false;
                return;
            }

            // An unset bushing counts as not ticked, but placed-outside must be shown, set and
            // true. Example: bushing unset with placed-outside shown and true gives true;
            // placed-outside false, or a ticked bushing, gives false.
            cableLengthOption.Visible = 
                ((!cabinetBushingOption.HasValue || !cabinetBushingOption.Value) && 
                (clientIsPlacedOutsideOption.Visible &&  clientIsPlacedOutsideOption.HasValue &&
                clientIsPlacedOutsideOption.Value == true));
        }

        #endregion
    }
}
