/*
 * Sets the stream count option on both device pages; it is visible only for an 11n standard.
 * Execute clears each page's option, hides it when the standard is unset or not 11n, and otherwise
 * fills it from GetStreams. DevicePage1 uses participant id "0" and DevicePage2 uses "1".
 * GetStreams maps the id to a device page and an antenna page. It takes the count either from the
 * antenna amount alone, for devices with internal antennas, or from the external antenna's
 * connection count times the amount. A missing device, amount or antenna gives 0.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Globalization;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Units;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Graphic
{
	class CalculateStreams : WlanDistanceConfiguratorTriggeredAction
	{
	    private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        public CalculateStreams(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) : base(wlanDistanceConfiguratorMetaInfos)
	    {
	        _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
	    }

	    /// <summary>
	    /// Changing any of these options makes the engine recompute both pages' streams.
	    /// </summary>
	    public override IEnumerable<string> Triggers
	    {
	        get
	        {
	            yield return "AntennaAmount";
	            yield return "IeeeStandard";
	            yield return "AntennaMlfb";
	            yield return "DeviceMlfb";
	        }
	    }

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			var andwendung1Streams = WlanDistanceStructureHelper.GetStreamsOption(model, "DevicePage1");
			var ieeeStandard = WlanDistanceStructureHelper.GetIeeeStandardOption(model);

			// Clearing first ensures a hidden option keeps no stale count from an earlier standard
			// or device.
			andwendung1Streams.ClearValue();

			if (!ieeeStandard.HasValue || !CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandard.Value))
			{
				andwendung1Streams.Visible = false;
			}
			else
			{
				// A count of 0 from GetStreams is still written and shown when the standard is
				// 11n.
				andwendung1Streams.Value = InvariantCultureConverter.IntToString(GetStreams(model, "0"));
				andwendung1Streams.Visible = true;
			}

			var andwendung2Streams = WlanDistanceStructureHelper.GetStreamsOption(model, "DevicePage2");
			andwendung2Streams.ClearValue();
			if (!ieeeStandard.HasValue || !CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandard.Value))
			{
				andwendung2Streams.Visible = false;
			}
			else
			{
				andwendung2Streams.Value = InvariantCultureConverter.IntToString(GetStreams(model, "1"));
				andwendung2Streams.Visible = true;
			}
		}

	    /// <summary>
	    /// Any id other than "0" selects the DevicePage2 and AntennaPage2 options.
	    /// </summary>
	    private int GetStreams(IGraph model, string wlanParticipantId)
	    {
	        string device = wlanParticipantId == "0" ? "DevicePage1" : "DevicePage2";
	        string antenna = wlanParticipantId == "0" ? "AntennaPage1" : "AntennaPage2";

	        var deviceMlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(model, device);
	        if (!deviceMlfb.HasValue)
	        {
	            return 0;
	        }

	        // Read before the antenna amount check but used only after it.
	        var internalAntennaCount = _wlanDistanceConfiguratorMetaInfos.ProductService.GetArticlePropertyValue(deviceMlfb.Value, "AntennaInternalCount");

	        var antennaAmount = WlanDistanceStructureHelper.GetAntennaAmountOption(model, antenna);
	        if (!antennaAmount.HasValue)
	        {
	            return 0;
	        }

	        var antennaCount = InvariantCultureConverter.StringToInt(antennaAmount.Value);

            // With internal antennas the stream count is just the selected amount and no antenna
            // article is consulted, so an amount of "2" gives 2.
            if (!internalAntennaCount.IsNull && internalAntennaCount.AsInt() > 0)
	        {
	            return antennaCount;
	        }

            var antennaMlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(model, antenna);
	        if (!antennaMlfb.HasValue)
	        {
	            return 0;
	        }

	        // The connection count comes from the selected external antenna article.
	        var antennaConnections = _wlanDistanceConfiguratorMetaInfos.ProductService.GetArticlePropertyValue(antennaMlfb.Value, "AntennaConnectionsCount");

	        if (antennaConnections == null)
	        {
	            return 0;
	        }

            // For example, an antenna with 2 connections and an amount of 3 gives 6 streams.
            return antennaConnections.AsInt() * antennaCount;
	    }
	}
}
