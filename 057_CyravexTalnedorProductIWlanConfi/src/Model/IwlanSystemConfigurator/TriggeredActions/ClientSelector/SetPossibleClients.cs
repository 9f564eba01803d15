/*
 * Recomputes which client devices the client device selector offers whenever one of the listed
 * client-related options changes. The candidates are the "ScalanceW" members of the
 * "IwlanSystemConfigurator" article group whose "ClientMode" property is true. IwlanFilterHelper
 * then narrows them once for each option that is visible and set, and the country filters are
 * always applied. The resulting sequence goes to SetAvailableValuesAndSelectValue. If the device
 * selector is hidden, the device and client values are cleared instead. If country, RCOAX or
 * real-time is still unset, the action returns without touching the selector.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.ClientSelector
{
    /// <summary>
    /// Defines the available client list and clears no longer valid options.
    /// </summary>
    internal class SetPossibleClients : IwlanTriggeredActionBase
    {
        public SetPossibleClients(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
            // nothing to do
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Count";
                yield return "PlacementOption";
                yield return "NeedRcoax";
                yield return "NeedRealTime";
                yield return "NeedIpcfMc";
                yield return "Country";
                yield return "ConformalCoating";
                yield return "CableType";
                yield return "InternalAntenna";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition clientComposition = model.GetClientComposition();
            UserSelectionConfiguratorOptionalString placementOption = model.GetClientPlacementOption();
            UserSelectionConfiguratorOptionalString clientDeviceOption = model.GetClientDeviceOption();
            UserSelectionConfiguratorOptionalString countryOption = model.GetCountryOption();
            UserSelectionConfiguratorOptionalBool needRcoax = model.GetNeedRcoaxOption();
            UserSelectionConfiguratorOptionalBool realTimeOption = model.GetNeedRealTimeOption();
            UserSelectionConfiguratorOptionalBool ipcfMcOption = model.GetNeedIpcfMcOption();
            UserSelectionConfiguratorOptionalString countryIsoOption = model.GetCountryIsoOption();
            UserSelectionConfiguratorOptionalBool conformalCoating = model.GetNeedConformalCoating();
            UserSelectionConfiguratorOptionalString cableType = model.GetClientCableType();
            UserSelectionConfiguratorOptionalBool internalAntenna = model.GetClientUseInternalAntenna();

            // A hidden device selector must not keep a stale device or client, so both are cleared
            // and no filtering happens.
            if (!clientDeviceOption.Visible)
            {
                UserSelectionConfiguratorOptionalString clientOption = model.GetClientOption();
                clientDeviceOption.ClearValue();
                clientOption.ClearValue();
                return;
            }

            // Until country, RCOAX and real-time all have values, the offered list keeps its
            // previous content.
            if (!countryOption.HasValue || !needRcoax.HasValue || !realTimeOption.HasValue)
            {
                return;
            }

            IProductService service = ServiceWrapper.ProductService;
            // The Where predicates here and below are deferred, so the product service is asked
            // for these properties only when the sequence is enumerated.
            IEnumerable<string> possibleMlfBs = service.GetArticleGroupMembers("IwlanSystemConfigurator", EditionsFilterMode.AllMlfbs, "ScalanceW")
                .Where(mlfb => service.GetArticlePropertyValue(mlfb, "ClientMode").AsBool());

            // HasValue is already guaranteed by the guard above, so in practice visibility decides
            // whether real-time filtering applies.
            if (realTimeOption.Visible && realTimeOption.HasValue)
            {
                possibleMlfBs = IwlanFilterHelper.FilterByRealTime(service, possibleMlfBs, realTimeOption.Value, false);
            }

            if (placementOption.Visible && placementOption.HasValue)
            {
                possibleMlfBs = IwlanFilterHelper.FilterByPlacement(service, possibleMlfBs, placementOption.Value);
            }

            // Country and country group filtering run regardless of the options' visibility; the
            // ISO code and radio licences decide the country group.
            possibleMlfBs = IwlanFilterHelper.FilterByCountry(possibleMlfBs, countryOption.Value);
            possibleMlfBs = IwlanFilterHelper.FilterByApCountryGroup(service, possibleMlfBs, countryIsoOption.Value, ServiceWrapper.RadioLicences);
            
            // Filters only when coating is requested; false or unset leaves the list unchanged.
            // Coated candidates must also have "AccessPointMode" true.
            if (conformalCoating.Visible && conformalCoating.HasValue && conformalCoating.Value)
            {
                possibleMlfBs = possibleMlfBs.Where(mlfb => service.GetArticlePropertyValue(mlfb, "AccessPointMode").AsBool());
                possibleMlfBs = IwlanFilterHelper.FilterByConformalCoating(service, possibleMlfBs);
            }

            if (cableType.Visible && cableType.HasValue)
            {
                possibleMlfBs = IwlanFilterHelper.FilterByCableType(service, possibleMlfBs, cableType.Value);
            }

            // Each filter works on the result of the one before it, so a device is offered only if
            // it passes every active filter.
            if (internalAntenna.Visible && internalAntenna.HasValue)
            {
                possibleMlfBs = IwlanFilterHelper.FilterByInternalAntenna(service, internalAntenna.Value, possibleMlfBs);
            }

            if (ipcfMcOption.Visible && ipcfMcOption.HasValue)
            {
                possibleMlfBs = IwlanFilterHelper.FilterByIpcf(service, possibleMlfBs, ipcfMcOption.Value, true);
            }

            // If the filters remove all candidates, the empty sequence is passed on.
            SetAvailableValuesAndSelectValue(clientDeviceOption, possibleMlfBs);
        }
    }
}
