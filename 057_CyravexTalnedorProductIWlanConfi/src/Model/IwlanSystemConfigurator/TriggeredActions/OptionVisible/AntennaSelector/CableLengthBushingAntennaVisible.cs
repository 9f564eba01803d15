/*
 * Shows or hides the bushing-antenna cable-length option of each antenna composition affected by a
 * change. Execute runs an access-point pass and a client pass, and each pass hands every non-null
 * affected composition to SetBushingAntennaCableLengthVisible. The decision reads the current
 * visibility of the bushing cable-length option, which CableLengthClientBushingVisible writes, so
 * the outcome depends on whatever that action last set. Only Visible is written, and the option's
 * value stays as it is even when hidden.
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
    /// <summary>
    /// CableLengthBushingAntennaVisible
    /// <para> </para>
    /// <para>Trigger:</para>
    /// <para> - Device</para>
    /// <para> - CabinetBushing</para>
    /// <para> - IsPlacedOutside</para>
    /// <para> - ConformalCoating</para>
    /// </summary>
    internal class CableLengthBushingAntennaVisible : IwlanTriggeredActionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CableLengthBushingAntennaVisible"/> class.
        /// </summary>
        /// <param name="serviceWrapper">The service wrapper.</param>
        /// <param name="modelInitializer">The model initializer.</param>
        public CableLengthBushingAntennaVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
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
            // Yielded lazily in this fixed order on each enumeration.
            get
            {
                yield return "Device";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside"; 
                yield return "ConformalCoating";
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
            // The entries are materialised once because they are read up to four times below; null
            // input throws from ToList.
            var useEntries = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                             changedOptions.ToList();

            // No device option is fetched in either pass, so unlike the sibling actions nothing
            // here checks that a device is chosen.
            if (IwlanStructureHelper.AnyOptionIsAccessPoint(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, true);

                foreach (var antennaComposition in antennaCompositions)
                {
                    // A null composition is skipped on its own, and the rest of the pass
                    // continues.
                    if (antennaComposition != null)
                    {
                        SetBushingAntennaCableLengthVisible(model, antennaComposition);
                    }
                }
            }

            // This is an independent if, so a change set with both an access point and a client
            // runs both passes.
            if (IwlanStructureHelper.AnyOptionIsClient(useEntries))
            {
                var antennaCompositions = IwlanStructureHelper.GetAntennaListElementByVariousOptions(model, useEntries, false);

                foreach (var antennaComposition in antennaCompositions)
                {
                    if (antennaComposition != null)
                    {
                        SetBushingAntennaCableLengthVisible(model, antennaComposition);
                    }
                }
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Sets the bushing antenna cable length visible.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="antennaComposition">The antenna composition.</param>
        private static void SetBushingAntennaCableLengthVisible(IGraph model, UserSelectionConfiguratorListElement antennaComposition)
        {
            // Only its Visible flag is read, not its value.
            var bushingLengthOption = IwlanStructureHelper.GetClientBushingCableLengthOption(model, antennaComposition);
            var clientIsPlacedOutsideOption = IwlanStructureHelper.GetClientIsPlacedOutsideOption(model, antennaComposition);
            
            var cableLengthOption = IwlanStructureHelper.GetClientBushingAntennaCableLengthOption(model, antennaComposition);

            // Visible only when the bushing cable length is shown and placed-outside is shown and
            // explicitly false; an unset placed-outside hides it. Example: bushing length shown
            // with placed-outside false gives true, while placed-outside true or unset gives
            // false.
            cableLengthOption.Visible = 
                bushingLengthOption.Visible && clientIsPlacedOutsideOption.Visible 
                && clientIsPlacedOutsideOption.HasValue &&
                                           clientIsPlacedOutsideOption.Value == false; 
        }

        #endregion
    }
}
