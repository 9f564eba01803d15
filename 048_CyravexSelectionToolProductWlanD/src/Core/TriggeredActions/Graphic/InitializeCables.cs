/*
 * Recomputes the cable options of both antenna pages whenever the antenna article, the lightning
 * protection or the panel feedthrough changes. For each page, Execute first lets the shared
 * CableHelper update its state for that page. SetCablesValues then reads that state (antenna
 * article, device article, direct connection) together with the device's internal-antenna count.
 * From these it decides, cable by cable, whether to fill the cable from CableHelper.GetCableList
 * or to hide and clear it. Antennas whose connection type is "QMA Connector" then get a fixed
 * length list on their three antenna-side cables.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Cyravex.Base.Globalization;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
    using Cyravex.Units;

    internal class InitializeCables : WlanDistanceConfiguratorTriggeredAction
    {
        /// <summary>
        /// One helper instance serves both pages. SetCablesValues reads its AntennaMlfb, DeviceMlfb
        /// and AntennaDirectConnected right after SetDependedOnProperties runs for the same page.
        /// </summary>
        private readonly CableHelper _cableHelper;

        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public InitializeCables(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
        {
            this._wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
            this._cableHelper = new CableHelper(wlanDistanceConfiguratorMetaInfos);
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AntennaMlfb";
                yield return "LightningProtection";
                yield return "PanelFeedthrough";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The helper call comes before the cables, and page 1 before page 2. Swapping a pair
            // would make SetCablesValues read helper state left by the other page or by an earlier
            // run.
            this._cableHelper.SetDependedOnProperties(model, "AntennaPage1");
            this.SetCablesValues(model, "AntennaPage1");

            this._cableHelper.SetDependedOnProperties(model, "AntennaPage2");
            this.SetCablesValues(model, "AntennaPage2");
        }

        /// <summary>
        /// Returns true only when the paired device page has a device selected whose
        /// AntennaInternalCount property is above zero. No device, or a count of 0, gives false.
        /// </summary>
        private bool GetAntennaInternal(
            IGraph model,
            string nameAntennaPage)
        {
            var namePage = GetParticipantPageName(nameAntennaPage);
            var optionDeviceMlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, namePage);
            return optionDeviceMlfb.HasValue
                   && this._wlanDistanceConfiguratorMetaInfos.ProductService.GetPropertyValueById(
                           optionDeviceMlfb.Value,
                           "AntennaInternalCount",
                           false)
                       .AsInt() > 0;
        }

        private static string GetParticipantPageName(string nameAntennaPage)
        {
            // Any name other than "AntennaPage1" maps to "DevicePage2", so an unexpected page name
            // reads the second device page.
            return nameAntennaPage == "AntennaPage1"
                       ? "DevicePage1"
                       : "DevicePage2";
        }

        /// <summary>
        /// Hides the cable and drops its selection; its AvailableValues are left as they were.
        /// </summary>
        private void ResetCable(UserSelectionConfiguratorOptionalString cableOption)
        {
            cableOption.Visible = false;
            cableOption.ClearValue();
        }

        private void SetCablesValues(
            IGraph model,
            string nameAntennaPage)
        {
            // Computed before the early return, so the device lookup runs even when no antenna
            // article is chosen.
            var isAntennaInternal = this.GetAntennaInternal(model, nameAntennaPage);
           
            // With no antenna article nothing below runs, and every cable on this page keeps its
            // previous value, list and visibility.
            if (string.IsNullOrEmpty(this._cableHelper.AntennaMlfb))
            {
                return;
            }

            var cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableAccessPointToAntenna");
            // The same test guards all six cables: the antenna is not internal, not directly
            // connected, and a device is selected. Example: a device with AntennaInternalCount 1
            // resets every cable, while count 0 with no direct connection and a device set sends
            // every cable through SetCableValues.
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }
            else
            {
                this.ResetCable(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableAccessPointToPanelFeedthrough");
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }
            else
            {
                this.ResetCable(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableAccessPointToLightningProtection");
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }
            else
            {
                this.ResetCable(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CablePanelFeedthroughToAntenna");
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }
            else
            {
                this.ResetCable(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CablePanelFeedthroughToLightningProtection");
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }
            else
            {
                this.ResetCable(cableOption);
            }

            cableOption = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableLightningProtectionToAntenna");
            if ((!isAntennaInternal) && (!this._cableHelper.AntennaDirectConnected)
                                 && (!string.IsNullOrEmpty(this._cableHelper.DeviceMlfb)))
            {
                this.SetCableValues(cableOption);
            }

            else
            {
                this.ResetCable(cableOption);
            }

            // The connection type is read with a null culture and compared exactly with "QMA
            // Connector"; any other type ends the method here.
            if (this._wlanDistanceConfiguratorMetaInfos.ProductService.GetArticlePropertyValue(
                    this._cableHelper.AntennaMlfb,
                    "AntennaConnectionType").AsString((CultureInfo)null, false) != "QMA Connector")
            {
                return;
            }

            // This block runs whichever branch was taken above, so a cable that was just reset
            // still gets the fixed list but stays hidden.
            var cableOptionsToReset = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableAccessPointToAntenna");
            // Each entry of CableLengthOnly01 is turned into a double by the helper and written
            // with the invariant culture. SetCableValues instead formats with the current culture.
            this.SetAvailableValuesAndSelectValue(
                cableOptionsToReset,
                IwlanConstantLists.CableLengthOnly01.Select(cable => InvariantCultureConverter.DoubleToString(this._cableHelper.ConvertToDouble(cable))));
            cableOptionsToReset = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CablePanelFeedthroughToAntenna");
            this.SetAvailableValuesAndSelectValue(
                cableOptionsToReset,
                IwlanConstantLists.CableLengthOnly01.Select(
                    cable => InvariantCultureConverter.DoubleToString(this._cableHelper.ConvertToDouble(cable))));
            cableOptionsToReset = WlanDistanceStructureHelper.GetCableOption(
                model,
                nameAntennaPage,
                "CableLightningProtectionToAntenna");
            this.SetAvailableValuesAndSelectValue(
                cableOptionsToReset,
                IwlanConstantLists.CableLengthOnly01.Select(
                    cable => InvariantCultureConverter.DoubleToString(this._cableHelper.ConvertToDouble(cable))));
        }

        private void SetCableValues(UserSelectionConfiguratorOptionalString cableOption)
        {
            // Visible is set to false on this path as in ResetCable, so SetCablesValues never
            // makes a cable visible.
            cableOption.Visible = false;
            // Only the first item of the tuple that GetCableList returns is used here.
            IEnumerable<ValueWithUnit> availableCables = this._cableHelper.GetCableList(cableOption).Item1;
            // Each length is turned into a string with the current culture of LocaleAppComponent
            // before being offered as a choice.
            this.SetAvailableValuesAndTrySelectValue(
                cableOption,
                new List<string>(
                    availableCables.Select(
                        x => x.AsString(this._wlanDistanceConfiguratorMetaInfos.LocaleAppComponent.CurrentCulture, false))));
        }
    }
}
