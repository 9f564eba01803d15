/*
 * Recomputes the maximum signal strength for each of the two device pages whenever a radio setting
 * changes. Execute reads the shared country, standard, channel, channel width, guard interval and
 * data rate options from the model. For each page it asks the product service for that page's
 * device transmit power under those settings, caps it by the page's transmit power attenuation
 * when one is set, and writes it as a one-decimal invariant-culture string. If the settings are
 * incomplete, or if the page has no device, the page's value is set to "0.0" instead. DevicePage1
 * is always handled before DevicePage2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Globalization;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
    class CalculateSignalStrength : WlanDistanceConfiguratorTriggeredAction
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public CalculateSignalStrength(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        /// Names of the options whose change makes the engine run Execute.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Country";
                yield return "WlanChannel";
                yield return "ChannelWidth";
                yield return "WlanChannel";
                yield return "IeeeStandard";
                yield return "GuardIntervall";
                yield return "TransmitPowerAttenuation";
				yield return "DataRate";
			}
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var country = WlanDistanceStructureHelper.GetCountryOption(model);
            var ieeeStandard = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
            var wlanChannel = WlanDistanceStructureHelper.GetWlanChannelOption(model);
            var channelWidth = WlanDistanceStructureHelper.GetChannelWidthOption(model);
            var guardInterval = WlanDistanceStructureHelper.GetGuardIntervallOption(model);
            // Despite its name, this is true when required settings are missing: the country,
            // channel or standard has no value, or an 11n standard lacks its guard interval or
            // channel width; for other standards those two may stay empty.
            var arePropertiesSet =
                !country.HasValue ||
                !wlanChannel.HasValue ||
                !ieeeStandard.HasValue ||
                (CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandard.Value) &&
                 (!guardInterval.HasValue ||
                  !channelWidth.HasValue));

			// The data rate is checked separately but is needed by both pages, so a missing rate
			// resets both to "0.0".
			var dataRate = WlanDistanceStructureHelper.GetDataRateOption(model);
            if (dataRate.HasValue && !arePropertiesSet)
            {
                var anwendung1MaxSignalStrength = WlanDistanceStructureHelper.GetSignalStrengthOption(model, "DevicePage1");
                var anwendung1Ttpa = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(model, "DevicePage1");

                var anwendung1DeviceMlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage1");
                // Without a device the power is reset to "0.0" and DevicePage2 is still computed.
                if (!anwendung1DeviceMlfb.HasValue)
                {
                    anwendung1MaxSignalStrength.Value = 0.0.ToString("F1", CultureInfo.InvariantCulture);
                }
                else
                {

                // The channel option is parsed from its string form to an int; a missing width is
                // passed as an empty string and a missing guard interval as null, which lets
                // non-11n standards be looked up without them.
                var ssit1 = _wlanDistanceConfiguratorMetaInfos.ProductService.GetTransmitpowerSingle(
                    country.Value,
                    ieeeStandard.Value,
                    InvariantCultureConverter.StringToInt(wlanChannel.Value),
                    dataRate.Value,
                    channelWidth.HasValue ? channelWidth.Value : String.Empty,
                    anwendung1DeviceMlfb.Value,
                    guardInterval.HasValue ? GuardIntervalPair.GetGuardIntervalValue(guardInterval.Value) : null
                );

                if (anwendung1Ttpa.HasValue)
                {
                    // The attenuation only lowers the result and never raises it: with a looked-up
                    // power of 20 and an attenuation option of "17", Math.Min gives 17 and the
                    // option becomes "17.0".
                    anwendung1MaxSignalStrength.Value = Math.Min(ssit1, InvariantCultureConverter.StringToDouble(anwendung1Ttpa.Value)).ToString("F1", CultureInfo.InvariantCulture);
                }
                else
                {
                    anwendung1MaxSignalStrength.Value = ssit1.ToString("F1", CultureInfo.InvariantCulture);
                }
                }
            }
            else
            {
                // Reached when a setting or the data rate is missing, so the page is reset rather
                // than keeping an old value.
                var anwendung1MaxSignalStrength = WlanDistanceStructureHelper.GetSignalStrengthOption(model, "DevicePage1");
                anwendung1MaxSignalStrength.Value = 0.0.ToString("F1", CultureInfo.InvariantCulture);
            }

            // Same condition as for DevicePage1, so the shared settings read above are reused for
            // the second page.
            if (dataRate.HasValue && !arePropertiesSet)
            {
                var anwendung2MaxSignalStrength = WlanDistanceStructureHelper.GetSignalStrengthOption(model, "DevicePage2");
                var anwendung2Ttpa = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(model, "DevicePage2");

                var anwendung2DeviceMlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, "DevicePage2");
                if (!anwendung2DeviceMlfb.HasValue)
                {
                    anwendung2MaxSignalStrength.Value = 0.0.ToString("F1", CultureInfo.InvariantCulture);
                    // Returning here is safe only because nothing follows this block in Execute.
                    return;
                }

                // Same lookup as for DevicePage1, but with the device chosen on DevicePage2.
                var ssit2 = _wlanDistanceConfiguratorMetaInfos.ProductService.GetTransmitpowerSingle(
                    country.Value,
                    ieeeStandard.Value,
                    InvariantCultureConverter.StringToInt(wlanChannel.Value),
                    dataRate.Value,
                    channelWidth.HasValue ? channelWidth.Value : String.Empty,
                    anwendung2DeviceMlfb.Value,
                    guardInterval.HasValue ? GuardIntervalPair.GetGuardIntervalValue(guardInterval.Value) : null
                );

                if (anwendung2Ttpa.HasValue)
                {
                    anwendung2MaxSignalStrength.Value = Math.Min(ssit2, InvariantCultureConverter.StringToDouble(anwendung2Ttpa.Value)).ToString("F1", CultureInfo.InvariantCulture);
                }
                else
                {
                    anwendung2MaxSignalStrength.Value = ssit2.ToString("F1", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Resets DevicePage2 for the same incomplete-settings case as DevicePage1.
                var anwendung2MaxSignalStrength = WlanDistanceStructureHelper.GetSignalStrengthOption(model, "DevicePage2");
                anwendung2MaxSignalStrength.Value = 0.0.ToString("F1", CultureInfo.InvariantCulture);
            }
        }
    }
}
