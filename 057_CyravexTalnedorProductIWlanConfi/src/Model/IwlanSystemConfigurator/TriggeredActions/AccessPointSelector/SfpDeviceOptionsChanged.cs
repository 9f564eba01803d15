/*
 * Controls which SFP port options of a device selection are shown, based on the optical port type
 * of the chosen article and the selected port count. Execute runs SetSfpPortOptions for the access
 * point side and for the client side when their device options changed. That method hides all
 * three options, then shows the count when the device has an SFP slot, and one or two port options
 * depending on the count.
 */
using Base;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AccessPointSelector
{
    internal class SfpDeviceOptionsChanged : Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions.IwlanTriggeredActionBase
    {
        #region Constructor
        public SfpDeviceOptionsChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer) { }
        #endregion

        #region IwlanTriggeredAction Members
        /// <summary>
        /// Lists the access point and the port count option; Execute also handles the client side
        /// when AnyOptionIsClient matches.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "SfpPortsCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            if (IwlanStructureHelper.AnyOptionIsAccessPoint(changedOptionsList))
            {
                var accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
                var accessPointOption = IwlanStructureHelper.GetAccessPointOption(model);

                SetSfpPortOptions(model, accessPointOption, accessPointSelectionComposition);
            }

            if (IwlanStructureHelper.AnyOptionIsClient(changedOptionsList))
            {
                var clientSelectionComposition = IwlanStructureHelper.GetClientSelectionComposition(model);
                var clientOption = IwlanStructureHelper.GetClientDeviceOption(model);

                SetSfpPortOptions(model, clientOption, clientSelectionComposition);
            }
        }

        private void SetSfpPortOptions(IGraph model, UserSelectionConfiguratorOptionalString accessPointOption, UserSelectionConfiguratorComposition accessPointSelectionComposition)
        {
            var sfpPortsCountOption = IwlanStructureHelper.GetSfpPortsCountOption(model, accessPointSelectionComposition);
            var sfpPortFirstOption = IwlanStructureHelper.GetSfpPortFirstOption(model, accessPointSelectionComposition);
            var sfpPortSecondOption = IwlanStructureHelper.GetSfpPortSecondOption(model, accessPointSelectionComposition);

            // All three are hidden first, so each early return below leaves them hidden; only
            // visibility changes here, not the port values.
            sfpPortFirstOption.Visible = sfpPortSecondOption.Visible = sfpPortsCountOption.Visible = false;

            if (!accessPointOption.HasValue)
            {
                return;
            }

            var portTypeOptical = this.ServiceWrapper.ProductService.GetArticlePropertyValue(accessPointOption.Value, "PortTypeOptical");

            // Shown only when the PortTypeOptical property reads exactly SFP-Steckplatz; any other
            // text hides it.
            sfpPortsCountOption.Visible = (portTypeOptical.AsString(null, false) == "SFP-Steckplatz");

            if (!sfpPortsCountOption.Visible)
            {
                // Clearing the count of a non-SFP device makes the HasValue check below return, so
                // no port option appears.
                sfpPortsCountOption.ClearValue();
            }

            if (!sfpPortsCountOption.HasValue)
            {
                return;
            }

            // A count of 1 shows only the first port; any other set value, such as 2, shows both
            // ports.
            if (sfpPortsCountOption.Value == "1")
            {
                sfpPortFirstOption.Visible = true;
                sfpPortSecondOption.Visible = false;
                return;
            }

            sfpPortFirstOption.Visible = true;
            sfpPortSecondOption.Visible = true;
        }
        #endregion
    }
}
