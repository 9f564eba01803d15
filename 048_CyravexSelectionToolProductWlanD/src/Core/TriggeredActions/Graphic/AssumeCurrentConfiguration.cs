/*
 * Copies the user's selections from the first device and antenna pages of the model graph onto the
 * second pages when the "AssumeCurrentConfiguration" trigger fires. Execute fetches each option
 * pair through WlanDistanceStructureHelper by page name. For each pair it copies the page-1 value
 * to page 2, or clears page 2 when page 1 has none. Some pairs also take page 1's AvailableValues
 * list, and the five cable options take its Visible flag as well, so page 2 mirrors page 1 for
 * those. The device choice is the one exception: it is copied only when the product service
 * classifies it as an access point.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
    using System.Collections.Generic;

    using Cyravex.Graph;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
    using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    /// Holds no state of its own besides the meta infos, so every call to Execute recomputes page 2
    /// from the current page-1 options.
    /// </summary>
    internal class AssumeCurrentConfiguration : WlanDistanceConfiguratorTriggeredAction
    {
        /// <summary>
        /// Kept as a separate reference because Execute needs its ProductService for the
        /// access-point check on the page-1 device.
        /// </summary>
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public AssumeCurrentConfiguration(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
        {
            this._wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        /// Returns true, overriding the base property; InitializeCables below does not override it
        /// and keeps the base value.
        /// </summary>
        public override bool ExecuteOnlyOnUserChange => true;

        public override IEnumerable<string> Triggers
        {
            get
            {
                // This is the only trigger name. Execute never reads changedOptions, so the result
                // is the same whichever option fired it.
                yield return "AssumeCurrentConfiguration";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Device options are read from the device pages, while every antenna and cable option
            // further down is read from the antenna pages.
            var deviceMlfbPage1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage1");
            var deviceMlfbPage2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage2");
            // HasValue is tested first, so IsAccessPoint is only asked about a selected device. If
            // page 1 has no device, or one that is not an access point, page 2 is cleared and
            // keeps its own AvailableValues.
            if ((deviceMlfbPage1.HasValue)
                && WlanDistanceConfigurationHelper.IsAccessPoint(
                    this._wlanDistanceConfiguratorMetaInfos.ProductService, 
                    deviceMlfbPage1.Value))
            {
                // The value is written before the list is replaced, so for a moment page 2 holds
                // page 1's value alongside its own earlier list.
                deviceMlfbPage2.Value = deviceMlfbPage1.Value;
                deviceMlfbPage2.AvailableValues = deviceMlfbPage1.AvailableValues;
            }
            else
            {
                deviceMlfbPage2.ClearValue();
            }
            
            var transmitPowerAttenuationPage1 = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(
                model, 
                "DevicePage1");
            var transmitPowerAttenuationPage2 = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(
                model, 
                "DevicePage2");
            // Unlike the device, the attenuation value is copied without any product check.
            if (transmitPowerAttenuationPage1.HasValue)
            {
                transmitPowerAttenuationPage2.Value = transmitPowerAttenuationPage1.Value;
            }
            else
            {
                transmitPowerAttenuationPage2.ClearValue();
            }

            // This sits outside the if/else, so page 2 takes page 1's list even when page 1 has no
            // value. For example, if page 1 is empty and page 2 had a level set, page 2 is cleared
            // but offers page 1's choices.
            transmitPowerAttenuationPage2.AvailableValues = transmitPowerAttenuationPage1.AvailableValues;
            
            var antennaMlfbPage1 = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage1");
            var antennaMlfbPage2 = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, "AntennaPage2");
            // Only the value is copied for the antenna article; page 2 keeps its own
            // AvailableValues and visibility.
            if (antennaMlfbPage1.HasValue)
            {
                antennaMlfbPage2.Value = antennaMlfbPage1.Value;
            }
            else
            {
                antennaMlfbPage2.ClearValue();
            }

            var antennaAmountPage1 = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage1");
            var antennaAmountPage2 = WlanDistanceStructureHelper.GetAntennaAmountOption(model, "AntennaPage2");
            // Example: page 1 amount 2 and page 2 amount 4 leave page 2 with amount 2, and after
            // the list assignment below, with page 1's list of amounts.
            if (antennaAmountPage1.HasValue)
            {
                antennaAmountPage2.Value = antennaAmountPage1.Value;
            }
            else
            {
                antennaAmountPage2.ClearValue();
            }

            antennaAmountPage2.AvailableValues = antennaAmountPage1.AvailableValues;

            var optionalAntennaPanelFeedthroughPage1 = WlanDistanceStructureHelper.GetPanelFeedthroughOption(
                model,
                "AntennaPage1");
            var optionalAntennaPanelFeedthroughPage2 = WlanDistanceStructureHelper.GetPanelFeedthroughOption(
                model,
                "AntennaPage2");
            // Panel feedthrough and lightning protection are handled like the antenna article: the
            // value only, with no list or visibility copied.
            if (optionalAntennaPanelFeedthroughPage1.HasValue)
            {
                optionalAntennaPanelFeedthroughPage2.Value = optionalAntennaPanelFeedthroughPage1.Value;
            }
            else
            {
                optionalAntennaPanelFeedthroughPage2.ClearValue();
            }

            var optionalAntennaLightningProtectionPage1 = WlanDistanceStructureHelper.GetLightningProtectionOption(
                model,
                "AntennaPage1");
            var optionalAntennaLightningProtectionPage2 = WlanDistanceStructureHelper.GetLightningProtectionOption(
                model,
                "AntennaPage2");
            if (optionalAntennaLightningProtectionPage1.HasValue)
            {
                optionalAntennaLightningProtectionPage2.Value = optionalAntennaLightningProtectionPage1.Value;
            }
            else
            {
                optionalAntennaLightningProtectionPage2.ClearValue();
            }
            
            var cableAccessPointToAntennaPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CableAccessPointToAntenna");
            var cableAccessPointToAntennaPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CableAccessPointToAntenna");
            // Each of the five cable connections follows the same three steps: copy the value or
            // clear it, then copy AvailableValues, then copy Visible. Only the connection name
            // string changes between the blocks.
            if (cableAccessPointToAntennaPage1.HasValue)
            {
                cableAccessPointToAntennaPage2.Value = cableAccessPointToAntennaPage1.Value;
            }
            else
            {
                cableAccessPointToAntennaPage2.ClearValue();
            }
            
            cableAccessPointToAntennaPage2.AvailableValues = cableAccessPointToAntennaPage1.AvailableValues;
            // Visibility is copied for cables only, so a cable hidden on page 1 becomes hidden on
            // page 2 even if page 2 had shown it.
            cableAccessPointToAntennaPage2.Visible = cableAccessPointToAntennaPage1.Visible;

            var cableAccessPointToLightningProtectionPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CableAccessPointToLightningProtection");
            var cableAccessPointToLightningProtectionPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CableAccessPointToLightningProtection");
            if (cableAccessPointToLightningProtectionPage1.HasValue)
            {
                cableAccessPointToLightningProtectionPage2.Value = cableAccessPointToLightningProtectionPage1.Value;
            }
            else
            {
                cableAccessPointToLightningProtectionPage2.ClearValue();
            }

            cableAccessPointToLightningProtectionPage2.AvailableValues =
                cableAccessPointToLightningProtectionPage1.AvailableValues;
            cableAccessPointToLightningProtectionPage2.Visible =
                cableAccessPointToLightningProtectionPage1.Visible;

            var cableAccessPointToPanelFeedthroughPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CableAccessPointToPanelFeedthrough");
            var cableAccessPointToPanelFeedthroughPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CableAccessPointToPanelFeedthrough");
            if (cableAccessPointToPanelFeedthroughPage1.HasValue)
            {
                cableAccessPointToPanelFeedthroughPage2.Value = cableAccessPointToPanelFeedthroughPage1.Value;
            }
            else
            {
                cableAccessPointToPanelFeedthroughPage2.ClearValue();
            }

            cableAccessPointToPanelFeedthroughPage2.AvailableValues =
                cableAccessPointToPanelFeedthroughPage1.AvailableValues;
            cableAccessPointToPanelFeedthroughPage2.Visible =
                cableAccessPointToPanelFeedthroughPage1.Visible;

            var cableLightningProtectionToAntennaPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CableLightningProtectionToAntenna");
            var cableLightningProtectionToAntennaPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CableLightningProtectionToAntenna");
            if (cableLightningProtectionToAntennaPage1.HasValue)
            {
                cableLightningProtectionToAntennaPage2.Value = cableLightningProtectionToAntennaPage1.Value;
            }
            else
            {
                cableLightningProtectionToAntennaPage2.ClearValue();
            }

            cableLightningProtectionToAntennaPage2.AvailableValues = cableLightningProtectionToAntennaPage1.AvailableValues;
            cableLightningProtectionToAntennaPage2.Visible = cableLightningProtectionToAntennaPage1.Visible;
            var cablePanelFeedthroughToAntennaPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CablePanelFeedthroughToAntenna");
            var cablePanelFeedthroughToAntennaPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CablePanelFeedthroughToAntenna");
            if (cablePanelFeedthroughToAntennaPage1.HasValue)
            {
                cablePanelFeedthroughToAntennaPage2.Value = cablePanelFeedthroughToAntennaPage1.Value;
            }
            else
            {
                cablePanelFeedthroughToAntennaPage2.ClearValue();
            }

            cablePanelFeedthroughToAntennaPage2.AvailableValues = cablePanelFeedthroughToAntennaPage1.AvailableValues;
            cablePanelFeedthroughToAntennaPage2.Visible = cablePanelFeedthroughToAntennaPage1.Visible;

            var cablePanelFeedthroughToLightningProtectionPage1 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage1",
                "CablePanelFeedthroughToLightningProtection");
            var cablePanelFeedthroughToLightningProtectionPage2 = WlanDistanceStructureHelper.GetCableOption(
                model,
                "AntennaPage2",
                "CablePanelFeedthroughToLightningProtection");
            // This is the last pair. Execute returns nothing; all its effects are the writes to
            // the option objects in the graph.
            if (cablePanelFeedthroughToLightningProtectionPage1.HasValue)
            {
                cablePanelFeedthroughToLightningProtectionPage2.Value = cablePanelFeedthroughToLightningProtectionPage1.Value;
            }
            else
            {
                cablePanelFeedthroughToLightningProtectionPage2.ClearValue();
            }

            cablePanelFeedthroughToLightningProtectionPage2.AvailableValues =
                cablePanelFeedthroughToLightningProtectionPage1.AvailableValues;
            cablePanelFeedthroughToLightningProtectionPage2.Visible =
                cablePanelFeedthroughToLightningProtectionPage1.Visible;
        }
    }
}
