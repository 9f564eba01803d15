/*
 * Works out which access point articles fit the current options and updates the possible access
 * point option from them. Execute reads the option values from the model graph through
 * IwlanStructureHelper and starts from the "ScalanceW" members of the "IwlanSystemConfigurator"
 * article group whose "AccessPointMode" property is true. It then passes that sequence through a
 * series of IwlanFilterHelper calls, each one guarded by its option's visibility and value.
 * Finally, the size of the result decides whether one value is selected, a selection is kept if
 * possible, or the option and the real access point option are cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    /// <summary>
    /// Holds the service wrapper for product-service lookups and radio licences, and uses the base
    /// class helpers to set available values.
    /// </summary>
    internal class SetPossibleAccessPoints : IwlanTriggeredActionBase
    {
        /// <summary>
        /// Resource key of the info text that is added to or removed from the client selection
        /// composition, depending on the conformal coating choice.
        /// </summary>
        private const string OnlyAccessPointsAllowed =
            "IwlanSystemConfigurator.InfoText.OnlyAccessPointsAllowed";

        private readonly ServiceWrapper _serviceWrapper;

        public SetPossibleAccessPoints(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Lists option names through an iterator, so each enumeration yields the same eleven names
        /// in the same order.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "NeedEec";
                yield return "Redundancy";
                yield return "InternalAntenna";
                yield return "NeedRcoax";
                yield return "CentralManagementShouldBeRedundant";
                yield return "NeedCentralManagementForAp";
                yield return "Placement";
                yield return "CableType";
                yield return "Country";
                yield return "NeedRealTime";
                yield return "ConformalCoating";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString possibleAccessPointOption =
                IwlanStructureHelper.GetPossibleAccessPointOption(model);
            // When the possible access point option is hidden, both it and the real access point
            // option are cleared, so that no stale choice survives.
            if (!possibleAccessPointOption.Visible)
            {
                UserSelectionConfiguratorOptionalString accessPointOption =
                    IwlanStructureHelper.GetAccessPointOption(model);
                possibleAccessPointOption.ClearValue();
                accessPointOption.ClearValue();
                return;
            }

            UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
            UserSelectionConfiguratorOptionalString placementOption =
                IwlanStructureHelper.GetAccessPointPlacementOption(model);
            UserSelectionConfiguratorOptionalString countryOption = IwlanStructureHelper.GetCountryOption(model);
            UserSelectionConfiguratorOptionalBool needRealTimeOption =
                IwlanStructureHelper.GetNeedRealTimeOption(model);
            // If any of these four options has no value yet, nothing is changed and the earlier
            // values stay as they were. This check also ensures that the placement value used
            // further down is always set.
            if (!needRcoaxOption.HasValue || !countryOption.HasValue || !needRealTimeOption.HasValue ||
                !placementOption.HasValue)
                return;

            var service = _serviceWrapper.ProductService;
            // The Where is deferred, so the "AccessPointMode" lookup for each article runs only
            // when the sequence is enumerated, no earlier than the ToList call below.
            IEnumerable<string> accessPoints = service.GetArticleGroupMembers(
                    "IwlanSystemConfigurator", EditionsFilterMode.All, "ScalanceW")
                .Where(
                    mlfb => service.GetArticlePropertyValue(mlfb, "AccessPointMode").AsBool());

            UserSelectionConfiguratorOptionalString cableTypeOption = IwlanStructureHelper.GetCableTypeOption(model);
            UserSelectionConfiguratorOptionalBool needCentralManagementForAp =
                IwlanStructureHelper.GetNeedCentralManagementForApOption(model);
            UserSelectionConfiguratorOptionalBool centralManagementShouldBeRedundant =
                IwlanStructureHelper.GetCentralManagementShouldBeRedundantOption(model);
            UserSelectionConfiguratorOptionalBool redundancyOption = IwlanStructureHelper.GetRedundancyOption(model);
            UserSelectionConfiguratorOptionalBool needEecOption = IwlanStructureHelper.GetNeedEecOption(model);
            UserSelectionConfiguratorOptionalBool needIpcfMcOption = IwlanStructureHelper.GetNeedIpcfMcOption(model);
            UserSelectionConfiguratorOptionalString countryIsoOption = IwlanStructureHelper.GetCountryIsoOption(model);
            UserSelectionConfiguratorOptionalBool internalAntennaOption =
                IwlanStructureHelper.GetInternalAntennaOption(model);
            UserSelectionConfiguratorOptionalBool needConformalCoating =
                IwlanStructureHelper.GetNeedConformalCoating(model);

            // Country filtering applies when the central management option is hidden, or when it
            // is shown and answered false. For example, if it is shown with no answer yet, or
            // answered true, this filter is skipped.
            if (!needCentralManagementForAp.Visible
                || needCentralManagementForAp.Visible &&
                needCentralManagementForAp.HasValue && !needCentralManagementForAp.Value)
            {
                accessPoints = IwlanFilterHelper.FilterByCountry(accessPoints, countryOption.Value);
            }
            // This filter runs on every pass that gets this far, using the country ISO value and
            // the radio licences.
            accessPoints = IwlanFilterHelper.FilterByApCountryGroup(service, accessPoints, countryIsoOption.Value, _serviceWrapper.RadioLicences);
            if (needRealTimeOption.Visible && needRealTimeOption.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByRealTime(service, accessPoints, needRealTimeOption.Value, true);
            }

            if (needCentralManagementForAp.Visible && needCentralManagementForAp.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByCentralManagement(service, accessPoints,
                    needCentralManagementForAp.Value);
            }

            if (centralManagementShouldBeRedundant.Visible && centralManagementShouldBeRedundant.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByCentralManagementRedundancy(service, accessPoints,
                    centralManagementShouldBeRedundant.Value);
            }

            // This check only tests visibility, because the early return above already guarantees
            // that placement has a value.
            if (placementOption.Visible)
            {
                accessPoints = IwlanFilterHelper.FilterByPlacement(service, accessPoints, placementOption.Value);
            }
            if (needEecOption.Visible && needEecOption.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByEec(service, accessPoints, needEecOption.Value);
            }

            // Only a true answer applies the coating filter and shows the info text. A false,
            // missing or hidden answer removes the text, so clearing the choice also drops the
            // message.
            if (needConformalCoating.Visible && needConformalCoating.HasValue && needConformalCoating.Value)
            {
                accessPoints = IwlanFilterHelper.FilterByConformalCoating(service, accessPoints);
                IwlanStructureHelper.AddInfoText(model, IwlanStructureHelper.GetClientSelectionComposition(model), _serviceWrapper, OnlyAccessPointsAllowed);
            }
            else
            {
                IwlanStructureHelper.RemoveInfoText(model, IwlanStructureHelper.GetClientSelectionComposition(model), _serviceWrapper, OnlyAccessPointsAllowed);
            }

            if (redundancyOption.Visible && redundancyOption.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByRedundancy(service, accessPoints, redundancyOption.Value);
            }

            if (cableTypeOption.Visible && cableTypeOption.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByCableType(service, accessPoints, cableTypeOption.Value);
            }

            if (internalAntennaOption.Visible && internalAntennaOption.HasValue)
            {
                accessPoints =
                    IwlanFilterHelper.FilterByInternalAntenna(service, internalAntennaOption.Value, accessPoints);
            }

            if (needIpcfMcOption.Visible && needIpcfMcOption.HasValue)
            {
                accessPoints = IwlanFilterHelper.FilterByIpcf(service, accessPoints, needIpcfMcOption.Value, false);
            }

            // Materialising the list runs the whole filter chain once, so counting it and passing
            // it on do not evaluate the chain again.
            List<string> listAccessPoints = accessPoints.ToList();
            // A single match is selected outright, while several matches are only offered, with a
            // selection attempted among them.
            if (listAccessPoints.Count == 1)
            {
                SetAvailableValuesAndSelectValue(possibleAccessPointOption, listAccessPoints);
                return;
            }

            if (listAccessPoints.Count > 1)
            {
                SetAvailableValuesAndTrySelectValue(possibleAccessPointOption, listAccessPoints);
                return;
            }

            // With no matches, both options are cleared before the empty list is set as the
            // available values, so no earlier choice outlives an empty candidate set.
            UserSelectionConfiguratorOptionalString realAccessPointOption =
                IwlanStructureHelper.GetAccessPointOption(model);
            possibleAccessPointOption.ClearValue();
            realAccessPointOption.ClearValue();
            SetAvailableValuesAndTrySelectValue(possibleAccessPointOption, listAccessPoints);
        }
    }
}
