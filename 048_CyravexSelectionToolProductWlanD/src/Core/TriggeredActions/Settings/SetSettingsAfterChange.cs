/*
 * Keeps the dependent WLAN settings options consistent whenever the page opens or one of them
 * changes. Execute walks a fixed chain: country, IEEE standard, channel, Profinet, channel width
 * and then guard interval. Each step reads the state that the previous step has just set. When an
 * option's prerequisite has no value, its available values are cleared, its value is removed and
 * it is hidden. This switches off every later option in the same run. The order of the steps must
 * stay as it is, or later checks would read stale values.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Graph;
using Cyravex.Base.Globalization;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core.TriggeredActions.Settings
{
    /// <summary>
    ///     Sets the International, IEEE-802.11, Channel, ProfiNET, Channel-Width options after value changed.
    /// </summary>
    internal class SetSettingsAfterChange : WlanDistanceConfiguratorTriggeredAction
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        #region Constructors
        /// <summary>
        /// Creates a new instance of SetSettingsAfterChange
        /// </summary>
        /// <param name="wlanDistanceConfiguratorMetaInfos">Contains the required services for the business logic.</param>
        public SetSettingsAfterChange(WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos) 
            : base(wlanDistanceConfiguratorMetaInfos)
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        #endregion

        #region Overrides of TriggeredActionBase

        /// <summary>
        /// Triggers from the options Country, IeeeStandard, Channel, Profinet, Channel-Width
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            // Any trigger re-runs the whole chain from the country down, not only the part below
            // the changed option.
            get
            {
                yield return "WlanDistanceConfigurator";
                yield return "Country";
                yield return "IeeeStandard";
                yield return "WlanChannel";
                yield return "ProfiNet";
                yield return "ChannelWidth";
            }
        }

        /// <summary>
        /// Execute logic after value changed
        /// </summary>
        /// <param name="model">Graph model</param>
        /// <param name="changedOptions">Changed options list</param>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(model);
            // No country means no standard list can be asked for, so the standard option is
            // emptied and hidden.
            if (!countryOption.HasValue)
            {
                ieeeStandardOption.ClearValue();
                ieeeStandardOption.AvailableValues.Clear();
                ieeeStandardOption.Visible = false;
            }
            else
            {
                var standardList = _wlanDistanceConfiguratorMetaInfos.ProductService.GetIeeeStandardList(countryOption.Value);
                SetAvailableValuesAndTrySelectValue(ieeeStandardOption, standardList);
                ieeeStandardOption.Visible = true;
            }

            var channelOption = WlanDistanceStructureHelper.GetWlanChannelOption(model);
            // Reads the standard's state after the update above, so clearing the country also
            // clears the channel in the same run.
            if (!ieeeStandardOption.HasValue)
            {
                channelOption.AvailableValues.Clear();
                channelOption.ClearValue();
                channelOption.Visible = false;
            }
            else
            {
                // Channels come from the service as integers and are stored as invariant-culture
                // strings; the channel width step converts them back with StringToInt.
                var channelList = _wlanDistanceConfiguratorMetaInfos.ProductService.GetChannelList(countryOption.Value,ieeeStandardOption.Value).Select(InvariantCultureConverter.IntToString);
                SetAvailableValuesAndTrySelectValue(channelOption, channelList);
                channelOption.Visible = true;
            }
            
            var profinetOption = WlanDistanceStructureHelper.GetProfiNetOption(model);
            // Profinet also needs the channel to be visible, not only to have a value.
            if (!channelOption.Visible || !channelOption.HasValue)
            {
                profinetOption.AvailableValues.Clear();
                profinetOption.ClearValue();
                profinetOption.Visible = false;
            }
            else
            {
                var profiNetList = ProfinetPair.GetProfinetList().Select(profiNet => profiNet.TextId);
                SetAvailableValuesAndTrySelectValue(profinetOption, profiNetList);
                profinetOption.Visible = true;
            }

            var channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(model);
            // Channel width is offered only when all four earlier options have values and the
            // standard is 802.11n according to IsStandard11N.
            if (countryOption.HasValue && channelOption.HasValue && ieeeStandardOption.HasValue && profinetOption.HasValue && CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandardOption.Value))
            {
                IList<string> channelWithList;
                // The IPcf Profinet mode is limited to a single 20 MHz entry. It is set with
                // SetAvailableValuesAndSelectValue instead of the Try variant used elsewhere.
                if (profinetOption.Value == ProfinetPair.ProfinetIPcf.TextId)
                {
                    var channelList = new List<string> {"WlanDistanceCalculator.Settings.ChannelWidth.20MHz"};
                    SetAvailableValuesAndSelectValue(channelWidthOption, channelList);
                }
                else
                {
                    // The channel string is parsed back to an integer for the width lookup.
                    channelWithList = _wlanDistanceConfiguratorMetaInfos.ProductService.GetChannelWidthList(
                        countryOption.Value, ieeeStandardOption.Value, InvariantCultureConverter.StringToInt(channelOption.Value)).ToList();
                    SetAvailableValuesAndTrySelectValue(channelWidthOption, channelWithList);
                }

                channelWidthOption.Visible = true;
            }
            else
            {
                // When the condition fails, the width is cleared and hidden, and the guard
                // interval check below then fails too.
                channelWidthOption.AvailableValues.Clear();
                channelWidthOption.ClearValue();
                channelWidthOption.Visible = false;
            }
            
            var guardIntervalOption = WlanDistanceStructureHelper.GetGuardIntervallOption(model);
            // Guard interval depends on a chosen channel width and an 802.11n standard.
            if (channelWidthOption.HasValue && ieeeStandardOption.HasValue && CsvResourceConstants.IeeeStandards.IsStandard11N(ieeeStandardOption.Value))
            {
                var guardIntervalList = GuardIntervalPair.GetGuardIntervalList().Select(guardInterval => guardInterval.TextId).ToList();
                guardIntervalOption.Visible = true;
                // With IPcf Profinet only the GuardInterval800Nm entry is offered; otherwise the
                // full guard interval list is offered.
                if (profinetOption.HasValue && profinetOption.Value == ProfinetPair.ProfinetIPcf.TextId)
                {
                    var guardIntervalMinimum = new List<string> { GuardIntervalPair.GuardInterval800Nm.TextId };
                    SetAvailableValuesAndSelectValue(guardIntervalOption, guardIntervalMinimum);
                }
                else
                {
                    guardIntervalOption.Visible = true;
                    SetAvailableValuesAndTrySelectValue(guardIntervalOption, guardIntervalList);
                }
            }
            else
            {
                guardIntervalOption.AvailableValues.Clear();
                guardIntervalOption.ClearValue();
                guardIntervalOption.Visible = false;
            }
        }

        #endregion

    }
}
