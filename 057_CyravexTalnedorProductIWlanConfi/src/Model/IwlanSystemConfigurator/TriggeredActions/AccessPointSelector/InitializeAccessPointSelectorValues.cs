/*
 * Fills in the selectable values and initial selections of the access point selector when the
 * system configurator option triggers. Execute runs three steps. The first sets device-level
 * options such as RCoax frequency, inject position, placement, cable type and cable lengths. The
 * second sets the access point composition's accessories (device plug, key plug and SFP ports) and
 * copies the real-time requirement. The third gives defaults to the RCoax clip and spacer options.
 * The lists come from IwlanConstantLists, except the SFP port count, whose choices are written
 * inline.
 */
using System.Collections.Generic;

using Cyravex.Graph;

using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    internal class InitializeAccessPointSelectorValues : IwlanTriggeredActionBase
    {
        #region Constructor
        public InitializeAccessPointSelectorValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer) { }
        #endregion

        #region IwlanTriggeredAction Members
        /// <summary>
        /// The single trigger is the system configurator option, so none of the device options
        /// listed by the other actions start this one.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IwlanSystemConfigurator";
            }
        }

        /// <summary>
        /// The three steps do not read options that the others write, so their order carries no
        /// dependency in this code.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            SetDeviceSelections(model);
            SetAccessory(model);
            SetRcoaxAccessory(model);
        }
        #endregion

        #region Private Methods


        #region SetDeviceSelections

        /// <summary>
        /// Works only on the access point composition; the client composition is not initialised
        /// here. The device plug uses the SelectValue variant, while the other lists use
        /// TrySelectValue.
        /// </summary>
        private void SetAccessory(IGraph model)
        {
            var accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);

            var optionDevicePlug = IwlanStructureHelper.GetDevicePlugOption(model, accessPointSelectionComposition);
            this.SetAvailableValuesAndSelectValue(optionDevicePlug, IwlanConstantLists.AccessPoint.DevicePlugList);

            var optionKeyPlug = IwlanStructureHelper.GetKeyPlugOption(model, accessPointSelectionComposition);
            this.SetAvailableValuesAndTrySelectValue(optionKeyPlug, IwlanConstantLists.AccessPoint.KeyPlugListAccessPoint);

            var optionSfpPorts = IwlanStructureHelper.GetSfpPortsCountOption(model, accessPointSelectionComposition);
            // The SFP port count offers exactly two choices, 1 and 2; SfpDeviceOptionsChanged
            // shows one port option for 1 and both port options for any other value.
            this.SetAvailableValuesAndTrySelectValue(optionSfpPorts, new List<string> { "1", "2" });

            var optionSfpPortFirst = IwlanStructureHelper.GetSfpPortFirstOption(model, accessPointSelectionComposition);
            this.SetAvailableValuesAndTrySelectValue(optionSfpPortFirst, IwlanConstantLists.AccessPoint.SfpPortsList);

            var optionSfpPortSecond = IwlanStructureHelper.GetSfpPortSecondOption(model, accessPointSelectionComposition);
            this.SetAvailableValuesAndTrySelectValue(optionSfpPortSecond, IwlanConstantLists.AccessPoint.SfpPortsList);

            var optionNeedRealTimeDirectSelector = IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model, accessPointSelectionComposition);
            var optionNeedRealTime = IwlanStructureHelper.GetNeedRealTimeOption(model);

            // Copies the global real-time choice into this composition's direct selector only
            // while the selector is empty, so a value already set there is kept. For example,
            // global true with the selector unset gives true, while a selector already false stays
            // false.
            if (optionNeedRealTime.HasValue && !optionNeedRealTimeDirectSelector.HasValue)
            {
                optionNeedRealTimeDirectSelector.Value = optionNeedRealTime.Value;
            }
        }

        /// <summary>
        /// These getters take only the model, not a composition, so the options are not tied to the
        /// access point or client side.
        /// </summary>
        private void SetDeviceSelections(IGraph model)
        {
            var optionFrequency = IwlanStructureHelper.GetRCoaxFrequencyOption(model);
            this.SetAvailableValuesAndTrySelectValue(optionFrequency, IwlanConstantLists.AntennaFrequency);

            var optionInjectPosition = IwlanStructureHelper.GetRCoaxInjectPositionOption(model);
            this.SetAvailableValuesAndTrySelectValue(optionInjectPosition, IwlanConstantLists.AccessPoint.RCoaxInjectPosition);

            var optionSplitterLength = IwlanStructureHelper.GetRCoaxSplitterCableLengthOption(model);
            // The splitter and the three RCoax cable length options share CableLengthsWithout03
            // and use the SelectValue variant, unlike the other options in this method.
            this.SetAvailableValuesAndSelectValue(optionSplitterLength, IwlanConstantLists.CableLengthsWithout03);

            var optionPlacement = IwlanStructureHelper.GetAccessPointPlacementOption(model);
            this.SetAvailableValuesAndTrySelectValue(optionPlacement, IwlanConstantLists.AccessPoint.Placement);

            var optionCableType = IwlanStructureHelper.GetCableTypeOption(model);
            this.SetAvailableValuesAndTrySelectValue(optionCableType, IwlanConstantLists.AccessPoint.CableType);

            var optionRCoaxSsdLengthOption = IwlanStructureHelper.GetRCoaxSsdLpCableLengthOption(model);
            this.SetAvailableValuesAndSelectValue(optionRCoaxSsdLengthOption, IwlanConstantLists.CableLengthsWithout03);

            var optionRCoaxBushingLengthOption = IwlanStructureHelper.GetRCoaxBushingAntennaCableLengthOption(model);
            this.SetAvailableValuesAndSelectValue(optionRCoaxBushingLengthOption, IwlanConstantLists.CableLengthsWithout03);

            var optionRCoaxLpAntennaLengthOption = IwlanStructureHelper.GetRCoaxLpAntennaCableLengthOption(model);
            this.SetAvailableValuesAndSelectValue(optionRCoaxLpAntennaLengthOption, IwlanConstantLists.CableLengthsWithout03);
        }
        #endregion

        #region SetRcoaxAccessory

        /// <summary>
        /// Static because it uses no services. Each option gets a default only when it has no
        /// value, so running again keeps user choices: clips and spacer default to false, and clip
        /// distance to 50.
        /// </summary>
        private static void SetRcoaxAccessory(IGraph model)
        {
            var optionRCoaxClips = IwlanStructureHelper.GetRCoaxRecommendedClipsOption(model);
            if (!optionRCoaxClips.HasValue)
            {
                optionRCoaxClips.Value = false;
            }
            var optionRCoaxSpacer = IwlanStructureHelper.GetRCoaxUseSpacerOption(model);
            if (!optionRCoaxSpacer.HasValue)
            {
                optionRCoaxSpacer.Value = false;
            }

            var optionClipDistance = IwlanStructureHelper.GetRCoaxClipDistanceOption(model);
            if (!optionClipDistance.HasValue)
            {
                optionClipDistance.Value = 50;
            }
        }

        #endregion

        #endregion
    }
}
