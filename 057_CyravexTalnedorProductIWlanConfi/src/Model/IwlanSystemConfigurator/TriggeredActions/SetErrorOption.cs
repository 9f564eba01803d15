/*
 * Decides whether the result page may be shown by checking the configuration for missing input.
 * Execute first requires a country, then checks the client selection, then the access-point
 * selection. Each check writes its composition's error option and makes it visible only when
 * errors exist. The checks are chained with a short-circuit or, so once an error is found the
 * later checks are skipped and their error options keep their earlier values. The result page is
 * visible only when no step reported an error.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions
{
    internal class SetErrorOption : IwlanTriggeredActionBase
    {
        public SetErrorOption(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// The check reruns after a change to any of these options, including each cable-length and
        /// RCoax setting named here.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Device";
                yield return "Country";
                yield return "NeedIpcfMc";
                yield return "NeedRcoax";
                yield return "NeedRealTime";
                yield return "Count";
                yield return "Mlfb";
                yield return "NoRCoaxCountAp";
                yield return "NeedCentralManagementForAp";
                yield return "CentralManagementShouldBeRedundant";
                yield return "Placement";
                yield return "NeedEec";
                yield return "CableType";
                yield return "InternalAntenna";
                yield return "Redundancy";
                yield return "ShowRCoaxMontage";
                yield return "InternalCountAp";
                yield return "RCoaxFrequency";
                yield return "RCoaxLength";
                yield return "RCoaxInjectPosition";
                yield return "RCoaxSplitterCableLength";
                yield return "RCoaxStrippingToolsCount";
                yield return "RCoaxRecommendedClipsOption";
                yield return "RCoaxUseSpacer";
                yield return "RCoaxClipDistance";
                yield return "RCoaxCabinetBushing";
                yield return "RCoaxIsPlacedOutside";
                yield return "RCoaxApBushingCableLength";
                yield return "RCoaxApLpCableLength";
                yield return "RCoaxSsdLpCableLength";
                yield return "RCoaxBushingAntennaCableLength";
                yield return "RCoaxLpAntennaCableLength";
                yield return "RCoaxApAntennaCableLength";
                yield return "RCoaxPowerSplitterInformation";
                yield return "RCoaxCountApText";
                yield return "PlacementOption";
                yield return "Antenna";
                yield return "Frequency";
                yield return "Characteristics";
                yield return "MontagePlacement";
                yield return "MontageType";
                yield return "Angled";
                yield return "CabinetBushing";
                yield return "IsPlacedOutside";
                yield return "CableLengthClientBushing";
                yield return "CableLengthSsdLp";
                yield return "CableLengthClientLp";
                yield return "CableLengthBushingAntenna";
                yield return "CableLengthLpAntenna";
                yield return "CableLengthClientAntenna";
            }
        }

        /// <summary>
        /// Flags an error when any visible required option in the model has no value, or when no
        /// antenna is chosen for the access point and its article has no internal antennas.
        /// </summary>
        private bool CheckAccessPointSelectorComposition(Graph.IGraph model, UserSelectionConfiguratorComposition accessPointSelectorComposition)
        {
            // Scans every optional value node of the graph, not just this composition, so a
            // missing required value anywhere marks the access-point selector as faulty.
            bool atLeastOneOptionHasErrors = model.Nodes.OfType<UserSelectionConfiguratorOptionalValueBase>().Where(option => option.IsRequired && option.Visible && !option.HasValue).Any();

            UserSelectionConfiguratorOptionalString accessPointOption = IwlanStructureHelper.GetAccessPointOption(model);

            // A non-null AntennaInternalCount property means the device can do without external
            // antenna choices.
            bool atLeastOneHasAntennaInt = accessPointOption.HasValue && !ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "AntennaInternalCount").IsNull;

            IEnumerable<UserSelectionConfiguratorOptionalString> allAntennaOptions = IwlanStructureHelper.GetAntennaElements(model, accessPointOption).Select(antennaElement => IwlanStructureHelper.GetAntennaOption(model, antennaElement));

            // All returns true on an empty sequence, so an access point with no antenna elements
            // and no internal antennas counts as an error. Example: two antenna elements, both
            // empty, and an article without AntennaInternalCount give true.
            atLeastOneOptionHasErrors = atLeastOneOptionHasErrors || (allAntennaOptions.All(option => !option.HasValue) && !atLeastOneHasAntennaInt);

            UserSelectionConfiguratorOptionalBool locationErrorOption = IwlanStructureHelper.GetErrorOption(model, accessPointSelectorComposition);
            locationErrorOption.Value = atLeastOneOptionHasErrors;
            locationErrorOption.Visible = atLeastOneOptionHasErrors;

            return atLeastOneOptionHasErrors;
        }

        /// <summary>
        /// Reports an error only when the client selector is visible, a client device is chosen,
        /// and the device has antenna elements of which none is selected.
        /// </summary>
        private bool CheckClientSelectorComposition(Graph.IGraph model, UserSelectionConfiguratorComposition clientSelectorComposition)
        {
            UserSelectionConfiguratorOptionalBool errorComposition = IwlanStructureHelper.GetErrorOption(model, clientSelectorComposition);

            // A hidden selector clears and hides the error option and reports no error; the same
            // happens below when no client device is chosen.
            if (!clientSelectorComposition.Visible)
            {
                errorComposition.Value = false;
                errorComposition.Visible = false;
                return false;
            }

            if (!IwlanStructureHelper.GetClientDeviceOption(model).HasValue)
            {
                errorComposition.Value = false;
                errorComposition.Visible = false;
                return false;
            }

            UserSelectionConfiguratorComposition clientComposition = IwlanStructureHelper.GetClientComposition(model);

            // The device option is read from the client composition and used to find its antenna
            // elements.
            UserSelectionConfiguratorOptionalString accessPointOption = IwlanStructureHelper.GetDeviceOption(model, clientComposition);

            List<UserSelectionConfiguratorOptionalString> allAntennaOptions = IwlanStructureHelper
                .GetAntennaElements(model, accessPointOption)
                .Select(antennaElement => IwlanStructureHelper.GetAntennaOption(model, antennaElement))
                .ToList();

            // The Any guard keeps an empty antenna list from counting as an error, unlike the
            // access-point check.
            bool atLeastOneOptionHasErrors = allAntennaOptions.Any() && allAntennaOptions.All(antennaOption => !antennaOption.HasValue);

            errorComposition.Value = atLeastOneOptionHasErrors;
            errorComposition.Visible = atLeastOneOptionHasErrors;

            return atLeastOneOptionHasErrors;
        }

        public override void Execute(Graph.IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString countryOption = IwlanStructureHelper.GetCountryOption(model);
            UserSelectionConfiguratorComposition accessPointSelectorComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
            UserSelectionConfiguratorComposition clientSelectorComposition = IwlanStructureHelper.GetClientSelectionComposition(model);
            UserSelectionConfiguratorComposition resultPage = IwlanStructureHelper.GetResultPage(model);

            // A missing country alone is an error and skips both composition checks.
            bool atLeastOneOptionHasErrors = !countryOption.HasValue;

            // The client check runs before the access-point check; if it reports an error, the
            // access-point check and its writes are skipped.
            atLeastOneOptionHasErrors = atLeastOneOptionHasErrors || CheckClientSelectorComposition(model, clientSelectorComposition);
            atLeastOneOptionHasErrors = atLeastOneOptionHasErrors || CheckAccessPointSelectorComposition(model, accessPointSelectorComposition);

            resultPage.Visible = !atLeastOneOptionHasErrors;
        }
    }
}
