/*
 * Shows or hides the client bushing cable-length option for each affected antenna composition.
 * Execute runs an access-point pass and a client pass, pairing each affected composition with that
 * pass's device option and calling SetClientBushingCableLengthVisible for non-null pairs. The
 * length appears only when a device is chosen, the cabinet bushing is shown and ticked, and
 * placed-outside is shown and set to either value. The Visible flag written here is read by
 * CableLengthBushingAntennaVisible.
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
    internal class CableLengthClientBushingVisible : IwlanTriggeredActionBase
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CableLengthClientBushingVisible" /> class.
        /// </summary>
        /// <param name="serviceWrapper">The service wrapper.</param>
        /// <param name="modelInitializer">The model initializer.</param>
        public CableLengthClientBushingVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
            get
            {
                // The last name is the option whose visibility this action itself writes.
                yield return "Device";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
                yield return "ConformalCoating";
                yield return "CableLengthClientBushing";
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
            // Materialised once for the repeated scans below; null input throws from ToList.
            var useEntries = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                             changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, true);

                // The access-point device option is fetched once for the whole pass, not per
                // composition.
                var accessPointDeviceOption = IwlanStructureHelper.GetAccessPointOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    // Both the composition and the device option must exist, otherwise that
                    // composition is left untouched.
                    if (antennaComposition != null && accessPointDeviceOption != null)
                    {
                        SetClientBushingCableLengthVisible(model, antennaComposition, accessPointDeviceOption);
                    }
                }
            }

            // This is an independent if, so a change set holding both kinds updates both groups.
            if (IwlanStructureHelper.AnyOptionIsClient(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, false);

                var clientDeviceOption = IwlanStructureHelper.GetClientOption(model);

                foreach (var antennaComposition in antennaCompositions)
                {
                    if (antennaComposition != null && clientDeviceOption != null)
                    {
                        SetClientBushingCableLengthVisible(model, antennaComposition, clientDeviceOption);
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        
        /// <summary>
        /// Only Visible is set, and the value is left unchanged when hidden. The device option is
        /// the one Execute fetched for the pass being run.
        /// </summary>
        private void SetClientBushingCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition, 
                                                        UserSelectionConfiguratorOptionalString deviceOption)
        {
            var cabinetBushingOption = IwlanStructureHelper.GetClientCabinetBushingOption(model, antennaComposition);
            var clientIsPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            var cableLengthOption = IwlanStructureHelper.GetClientBushingCableLengthOption(model, antennaComposition);

            // An unchosen device hides the length before any other option is considered.
            if (!deviceOption.HasValue)
            {
                cableLengthOption.Visible = false;
                return;
            }
           // Unlike the client-antenna and LP actions, the bushing must be shown and explicitly
           // true, and placed-outside only needs to be shown and set, true or false. Example: a
           // shown, ticked bushing and a shown placed-outside set to false give true; an unset
           // bushing gives false.
           cableLengthOption.Visible = cabinetBushingOption.Visible 
               && cabinetBushingOption.HasValue && cabinetBushingOption.Value && 
                clientIsPlacedOutsideOption.Visible &&
                                           clientIsPlacedOutsideOption.HasValue;
        }

        #endregion
    }
}
