/*
 * Shows or hides the client-antenna cable-length option for each affected antenna composition.
 * Execute runs an access-point pass with the access-point device option and a client pass with the
 * client device option. Each pass hands every non-null composition and device pair to
 * SetClientAntennaCableLengthVisible. The length is shown only when a device is chosen, neither
 * the cabinet bushing nor placed-outside is set true, the antenna is shown and chosen, and the
 * montage type is remote. Its bushing and placed-outside conditions negate those in
 * CableLengthClientBushingVisible and CableLengthClientLpVisible, so for the same option states at
 * most one of the three lengths is visible.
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
    internal class CableLengthClientAntennaVisible : IwlanTriggeredActionBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CableLengthClientAntennaVisible" /> class.
        /// </summary>
        /// <param name="serviceWrapper">The service wrapper.</param>
        /// <param name="modelInitializer">The model initializer.</param>
        public CableLengthClientAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
            // Six names are yielded lazily in this order, adding Antenna and MontageType to the
            // names the bushing and LP actions list.
            get
            {
                yield return "Antenna";
                yield return "Device";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
                yield return "ConformalCoating";
                yield return "MontageType";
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
            // Materialised once because the entries are scanned by both checks and both lookups
            // below; a null argument throws from ToList.
            var useEntries = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                             changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, true);

                // Fetched once per pass and passed down as the device option whose HasValue gates
                // visibility.
                var accessPointDeviceOption = IwlanStructureHelper.GetAccessPointOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    // If the device option is missing, nothing in this pass is touched; if it
                    // exists but is unset, the callee hides the length.
                    if (antennaComposition != null && accessPointDeviceOption != null)
                    {
                        SetClientAntennaCableLengthVisible(model, antennaComposition, accessPointDeviceOption);
                    }
                }
            }

            // This is an independent if, so both passes can run for one change set.
            if (IwlanStructureHelper.AnyOptionIsClient(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, false);

                var clientDeviceOption = IwlanStructureHelper.GetClientOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    if (antennaComposition != null && clientDeviceOption != null)
                    {
                        SetClientAntennaCableLengthVisible(model, antennaComposition, clientDeviceOption);
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Sets the client antenna cable length visible.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="antennaComposition">The antenna composition.</param>
        /// <param name="deviceOption">The device option.</param>
       
        private void SetClientAntennaCableLengthVisible(
                                               IGraph model, UserSelectionConfiguratorListElement antennaComposition, 
                                               UserSelectionConfiguratorOptionalString deviceOption)
        {
            var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaComposition);
            var clientIsPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var antennaMontageTypeOption = IwlanStructureHelper.GetAntennaMontageTypeOption(model, antennaComposition);
            var cableLengthOption = IwlanStructureHelper.GetClientAntennaCableLengthOption(model, antennaComposition);

            // An unchosen device hides the length regardless of every other option, and the value
            // is not reset.
            if (!deviceOption.HasValue)
            {
                cableLengthOption.Visible = false;
                return;
            }

            // An unset bushing or placed-outside counts as false, but the montage type must be
            // set, and its Visible flag is not checked here as it is in CabinetBushingVisible.
            // Example: bushing unset, placed-outside false, an antenna chosen and shown, and
            // montage Remote give true; ticking the bushing gives false.
            cableLengthOption.Visible = 
                                  ((!cabinetBushingOption.HasValue || !cabinetBushingOption.Value) &&
                                   (!clientIsPlacedOutsideOption.HasValue || !clientIsPlacedOutsideOption.Value) &&
                                   (antennaOption.Visible && antennaOption.HasValue && antennaMontageTypeOption.HasValue &&
                                    antennaMontageTypeOption.Value == "IwlanConfigurator.AntennaSelector.MontageType.Remote"));
        }
        #endregion
    }
}
