/*
 * Decides whether the system needs a controller and keeps the controller option and an info text
 * in step with that decision. Execute runs for three option names and reads the access point
 * option and the central management option. If a controller is needed, SetController chooses one
 * by country from the ScalanceW article group, stores it and adds the info text. Otherwise the
 * controller is cleared and the info text removed. The info text is only present when the
 * controller option holds a value.
 */
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

    internal class SetControllerValue : IwlanTriggeredActionBase
    {
        /// <summary>
        /// Text id of the info text that is added to or removed from the access point selection
        /// composition.
        /// </summary>
        private const string IsControllerBasedTextid = "IwlanSystemConfigurator.InfoText.IsControllerBased";

        public SetControllerValue(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "Device";
                yield return "NeedCentralManagementForAp";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var accessPointOption = IwlanStructureHelper.GetAccessPointOption(model);
            var needCentralManagementForApOption = IwlanStructureHelper.GetNeedCentralManagementForApOption(model);
            var controllerOption = IwlanStructureHelper.GetControllerMlfbOption(model);
            // && binds tighter than ||, so a controller is needed in two cases. The first is an
            // access point with central management requested. The second is an access point whose
            // article has a true CentralManaged property. Example: central management is false but
            // the chosen article reports CentralManaged true, so the second clause holds and
            // SetController runs. With no access point, neither clause holds.
            if (needCentralManagementForApOption.HasValue && needCentralManagementForApOption.Value && accessPointOption.HasValue ||
                accessPointOption.HasValue && this.ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "CentralManaged").AsBool())
            {
                this.SetController(controllerOption, model);
            }
            else
            {
                controllerOption.ClearValue();
                IwlanStructureHelper.RemoveInfoText(model, IwlanStructureHelper.GetAccessPointSelectionComposition(model), this.ServiceWrapper, IsControllerBasedTextid);
            }
        }

        private void SetController(UserSelectionConfiguratorOptionalString controllerOption, IGraph model)
        {
            // Resolves the product service through the service locator to list the active article
            // group members, then keeps those that IwlanFilterHelper classifies as controllers
            // using the wrapper's product service.
            var allController = ServiceLocator.Current.GetInstance<Business.SelectionTool.Services.IProductService>().GetArticleGroupMembers("IwlanSystemConfigurator", EditionsFilterMode.ResolveActiveOnly, "ScalanceW")
                .Where(mlfb => IwlanFilterHelper.IsController(this.ServiceWrapper.ProductService, mlfb));
            var countryOption = IwlanStructureHelper.GetCountryOption(model);
            var controller = IwlanFilterHelper.FilterByControllerCountry(allController, countryOption.Value);

            // Clearing first means that an empty country match leaves no stale controller behind.
            controllerOption.ClearValue();
            if (string.IsNullOrEmpty(controller))
            {
                IwlanStructureHelper.RemoveInfoText(model, IwlanStructureHelper.GetAccessPointSelectionComposition(model), this.ServiceWrapper, IsControllerBasedTextid);
            }
            else
            {
                controllerOption.Value = controller;
                IwlanStructureHelper.AddInfoText(model, IwlanStructureHelper.GetAccessPointSelectionComposition(model), this.ServiceWrapper, IsControllerBasedTextid);
            }
        }
    }
}
