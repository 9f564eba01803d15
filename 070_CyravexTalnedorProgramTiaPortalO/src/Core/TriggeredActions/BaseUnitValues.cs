/*
 * Fills the base-units composition of the accessory page with its allowed values. Each of the five
 * lists gets its fixed set of choices through SetAvailableValuesAndSelectValue, and the
 * temperature flag is set to false when it has no value yet. ResultCalculator later reads these
 * same children when the base-units option is on.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using BaseUnitsOption = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator.AccessoryPage.Et200SpAccessory.BaseUnitsOption;
using Values = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.Constants.Import.AccessoryPage;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    /// <summary>
    /// Offers the choices that the ET 200SP base units are optimized by: load groups, the
    /// connection of each module kind and the temperature compensation, which starts off.
    /// </summary>
    internal class BaseUnitValues : TriggeredAction
    {
        public BaseUnitValues(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Its only trigger is the configurator's root name, not a single base-unit option.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.ImportConfigurator.RootName; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // All six children are looked up in this composition, so their names must match those
            // AddBaseUnitSelections reads.
            var baseUnits = StructureHelper.GetBaseUnitsComposition(model);
            // Load group offers five values, the Di and Dq connections three each, and the Ai and
            // Aq connections two each.
            SetAvailableValuesAndSelectValue(UserSelectionStructureHelper.GetChildString(model, baseUnits, BaseUnitsOption.LoadGroupOption),
                new[] { Values.Et200SpLoadGroupOption.One, Values.Et200SpLoadGroupOption.Two, Values.Et200SpLoadGroupOption.Three, Values.Et200SpLoadGroupOption.Four, Values.Et200SpLoadGroupOption.Five });
            SetAvailableValuesAndSelectValue(UserSelectionStructureHelper.GetChildString(model, baseUnits, BaseUnitsOption.DiConnectionOption),
                new[] { Values.Et200SpDiConnectionOption.OneConductor, Values.Et200SpDiConnectionOption.TwoConductor, Values.Et200SpDiConnectionOption.ThreeConductor });
            SetAvailableValuesAndSelectValue(UserSelectionStructureHelper.GetChildString(model, baseUnits, BaseUnitsOption.DqConnectionOption),
                new[] { Values.Et200SpDqConnectionOption.OneConductor, Values.Et200SpDqConnectionOption.TwoConductor, Values.Et200SpDqConnectionOption.ThreeConductor });
            SetAvailableValuesAndSelectValue(UserSelectionStructureHelper.GetChildString(model, baseUnits, BaseUnitsOption.AiConnectionOption),
                new[] { Values.Et200SpAiConnectionOption.WithConductor, Values.Et200SpAiConnectionOption.WithoutConductor });
            SetAvailableValuesAndSelectValue(UserSelectionStructureHelper.GetChildString(model, baseUnits, BaseUnitsOption.AqConnectionOption),
                new[] { Values.Et200SpAqConnectionOption.WithConductor, Values.Et200SpAqConnectionOption.WithoutConductor });
            var temperatureCompensation = UserSelectionStructureHelper.GetChildBool(model, baseUnits, BaseUnitsOption.TemperatureCompensation);
            // Only an unset flag is defaulted, so a value already chosen survives later runs of
            // this action.
            if (!temperatureCompensation.HasValue)
                temperatureCompensation.Value = false;
        }
    }
}
