/*
 * Works out which data rates the data rate option may offer. It uses the settings page (IEEE
 * standard, PROFINET, channel width, guard interval), the antenna amount on antenna page 1 and
 * both participant devices. It first decides whether the settings still leave several channel
 * combinations open; if so, the list stays empty. Otherwise the product service returns the rate
 * list for the standard, channel width, guard interval, smallest stream count and device 1
 * article. A PROFINET IPcf selection then replaces that list with one fixed rate for 11n, 802.11a
 * and 802.11g standards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Globalization;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
	internal class InitializeDataRate : WlanDistanceConfiguratorTriggeredAction
	{
		#region  Fields
		private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;
		#endregion

		#region  Constructors
		public InitializeDataRate(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
		{
			_wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
		}
		#endregion

		#region  Properties
		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return WlanDistanceStructureNames.SettingsPage.ProfiNet;
				yield return WlanDistanceStructureNames.SettingsPage.ChannelWidth;
				yield return WlanDistanceStructureNames.SettingsPage.WlanChannel;
				yield return WlanDistanceStructureNames.SettingsPage.IeeeStandard;
				yield return WlanDistanceStructureNames.SettingsPage.GuardIntervall;
				yield return WlanDistanceStructureNames.AntennaPage.AntennaAmount;
				yield return WlanDistanceStructureNames.AntennaPage.Mlfb;
				yield return WlanDistanceStructureNames.DevicePage.Mlfb;
			}
		}
		#endregion

		#region  Methods
		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString ieeeOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
			UserSelectionConfiguratorOptionalString profinetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
			UserSelectionConfiguratorOptionalString channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(model);
			UserSelectionConfiguratorOptionalString guardIntervallOption = WlanDistanceStructureHelper.GetGuardIntervallOption(model);
			UserSelectionConfiguratorOptionalString antennaAmountOption = WlanDistanceStructureHelper.GetAntennaAmountOption(model, WlanDistanceStructureNames.AntennaPage.NameAntenna1);
			UserSelectionConfiguratorOptionalString deviceMlfbOption1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant1);
			UserSelectionConfiguratorOptionalString deviceMlfbOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant2);
			bool hasAntennaInternal1 = deviceMlfbOption1.HasValue && WlanDistanceConfigurationHelper.IsAntennaInternal(_wlanDistanceConfiguratorMetaInfos.ProductService, deviceMlfbOption1.Value);
			bool hasAntennaInternal2 = deviceMlfbOption2.HasValue && WlanDistanceConfigurationHelper.IsAntennaInternal(_wlanDistanceConfiguratorMetaInfos.ProductService, deviceMlfbOption2.Value);
			// && binds tighter than ||, so this reads (no antenna amount and device 1 without
			// internal antenna) or (no IEEE standard and device 2 without internal antenna).
			bool deviceHasOuterAntenna = !antennaAmountOption.HasValue && !hasAntennaInternal1 || !ieeeOption.HasValue && !hasAntennaInternal2;

			UserSelectionConfiguratorOptionalString device1StreamsOption = WlanDistanceStructureHelper.GetStreamsOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant1);
			UserSelectionConfiguratorOptionalString device2StreamsOption = WlanDistanceStructureHelper.GetStreamsOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant2);

			// Because || short-circuits, the 11n test is only evaluated when deviceHasOuterAntenna
			// is false. For an 11n standard, a missing guard interval or a missing channel width
			// also counts as several channels.
			bool hasMultipleChannels = deviceHasOuterAntenna
				|| CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeOption.Value) && (!guardIntervallOption.HasValue || !channelWidthOption.HasValue);

			// Each device stream count that is set and not 0 can only lower this value. For
			// example, device 1 "2" and device 2 "0" give min(2, 3) = 2 and the 0 is skipped,
			// while a device reporting 4 leaves it at 3.
			int streams = 3; //default smalles stream number is 3 (e.g. with 11a)
			if (device1StreamsOption.HasValue && InvariantCultureConverter.StringToInt(device1StreamsOption.Value) != 0)
			{
				streams = Math.Min(InvariantCultureConverter.StringToInt(device1StreamsOption.Value), streams);
			}

			if (device2StreamsOption.HasValue && InvariantCultureConverter.StringToInt(device2StreamsOption.Value) != 0)
			{
				streams = Math.Min(InvariantCultureConverter.StringToInt(device2StreamsOption.Value), streams);
			}

			// Stays empty when several channels are possible, so the data rate option then gets no
			// choices.
			List<string> availableValues = new List<string>();

			UserSelectionConfiguratorOptionalString dataRateOption = WlanDistanceStructureHelper.GetDataRateOption(model);

			if (!hasMultipleChannels)
			{
				UserSelectionConfiguratorOptionalString device1MlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, WlanDistanceStructureNames.DevicePage.NameParticipant1);

				// A missing channel width is passed as an empty string and a missing guard
				// interval as null; the stream count goes in as an invariant-culture string.
				availableValues = _wlanDistanceConfiguratorMetaInfos.ProductService.GetDataRateList(
					ieeeOption.Value,
					channelWidthOption.HasValue ? channelWidthOption.Value : string.Empty,
					guardIntervallOption.HasValue ? GuardIntervalPair.GetGuardIntervalValue(guardIntervallOption.Value) : (int?)null,
					InvariantCultureConverter.IntToString(streams),
					device1MlfbOption.Value).ToList();
			}

			// IPcf is checked only when a single channel combination remains. For a standard that
			// is neither 11n nor 802.11a/g, the computed list is kept, and this path calls
			// SetAvailableValuesAndSelectValue rather than the Try variant.
			if (!hasMultipleChannels && profinetOption.HasValue && profinetOption.Value == ProfinetPair.ProfinetIPcf.TextId)
			{
				if (CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeOption.Value))
				{
					availableValues = new List<string> { "19,5" };
				}
				else if (ieeeOption.Value == "802.11a" || ieeeOption.Value == "802.11g")
				{
					availableValues = new List<string> { "12" };
				}

				SetAvailableValuesAndSelectValue(dataRateOption, availableValues);
			}
			else
			{
				SetAvailableValuesAndTrySelectValue(dataRateOption, availableValues);
			}
		}
		#endregion
	}
}
