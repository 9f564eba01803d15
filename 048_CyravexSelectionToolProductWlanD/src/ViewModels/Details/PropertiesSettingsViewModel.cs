/*
 * Backs the WLAN properties settings page with six text options: channel width, country, guard
 * interval, IEEE standard, Profinet and WLAN channel. After each model change it rebuilds a
 * one-line header summary of the chosen values and refreshes the completeness flag. Refresh
 * subscribes to the model's ObjectChanged event and Reset unsubscribes, so the summary tracks the
 * model only between those two calls. The guard interval and channel width placeholders switch to
 * "---" whenever those options offer no values.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.ComponentModel;
using Cyravex.Linq;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Text;
using Cyravex.Talnedor.Base.UserSelection.Engine;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    public class PropertiesSettingsViewModel : PageViewModel
    {
        private readonly WlanDistanceConfiguratorMetaInfos _wlanDistanceConfiguratorMetaInfos;

        private string _headerInfoText;

        public PropertiesSettingsViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel,
            WlanDistanceConfiguratorMetaInfos wlanDistanceConfiguratorMetaInfos)
            : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            _wlanDistanceConfiguratorMetaInfos = wlanDistanceConfiguratorMetaInfos;
        }

        /// <summary>
        /// The attribute binds this option to the "ChannelWidth" selection and shows a
        /// please-select text until a value is chosen, which the header logic treats as unset.
        /// </summary>
        [UserSelectionTextOption("ChannelWidth",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel ChannelWidthOption { get; set; }

        [UserSelectionTextOption("Country",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel CountryOption { get; set; }

        [UserSelectionTextOption("GuardIntervall",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel GuardIntervalOption { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged only when the text actually changes, so repeated
        /// rebuilds with the same summary do not notify the view.
        /// </summary>
        public string HeaderInfoText
        {
            get { return _headerInfoText; }
            set
            {
                if (_headerInfoText == value) return;
                _headerInfoText = value;
                RaisePropertyChanged(() => HeaderInfoText);
            }
        }

        [UserSelectionTextOption("IeeeStandard",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel IeeeStandardOption { get; set; }

        [UserSelectionTextOption("ProfiNet",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel ProfiNetOption { get; set; }

        /// <summary>
        /// Completeness is computed from the model on each read, so it has to be re-announced after
        /// changes, which SetHeaderInfotext does.
        /// </summary>
        public bool SettingsComplete
        {
            get { return WlanDistanceStructureHelper.GetSettingsCompleted(Core.Model); }
        }

        [UserSelectionTextOption("WlanChannel",
           OptionStringDisplayTypes.ValuesAndLabelsOfSelectedValueVertically,
           false, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionViewModel WlanChannelOption { get; set; }

        private void OnModelChanged(object sender, ObjectChangedEventArgs e)
        {
            SetHeaderInfotext();
        }

        /// <summary>
        /// The handler is removed before it is added so that repeated Refresh calls leave exactly
        /// one subscription, and one model change rebuilds the header only once.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            SetHeaderInfotext();

            Core.Model.ObjectChanged -= OnModelChanged;
            Core.Model.ObjectChanged += OnModelChanged;
        }

        /// <summary>
        /// Detaching before the base reset stops model changes made during or after the reset from
        /// rebuilding the header of a page that is being reset.
        /// </summary>
        public override void Reset()
        {
            Core.Model.ObjectChanged -= OnModelChanged;
            base.Reset();
        }

        /// <summary>
        /// Each segment is skipped when its value is null, empty or a placeholder containing
        /// "DefaultValues". A skipped segment adds nothing, and a kept one is prefixed with " | "
        /// only if the header so far is non-empty. For example, if only country and WLAN channel
        /// are chosen, the result is "countryText | channelText" with no stray separator.
        /// </summary>
        private void SetHeaderInfotext()
        {
            var country = CountryOption.SelectedValue;
            var header = string.IsNullOrEmpty(country) || country.Contains("DefaultValues")
                ? string.Empty
                : Core.TextAppComponent.GetText(country);

            var ieee = IeeeStandardOption.SelectedValue;

            // The IEEE value comes from the standard helper rather than a plain text lookup, and
            // is tested below to decide whether 11n-only settings join the header.
            header += string.IsNullOrEmpty(ieee) || ieee.Contains("DefaultValues")
                ? string.Empty
                : (!string.IsNullOrEmpty(header) ? " | " : string.Empty) + WlanDistanceConfigurationHelper.GetIeeeStandardText(ieee,
                    Core.TextAppComponent);

            var wlanChannel = WlanChannelOption.SelectedValue;

            // The channel text needs the product service and the model as well as the text
            // component, so it can differ from a simple resource lookup.
            header += string.IsNullOrEmpty(wlanChannel) || wlanChannel.Contains("DefaultValues")
                ? string.Empty
                : (!string.IsNullOrEmpty(header) ? " | " : string.Empty) + WlanDistanceConfigurationHelper
                    .GetWlanChannelText(wlanChannel, _wlanDistanceConfiguratorMetaInfos.ProductService, Core.Model, Core.TextAppComponent);

            var profiNet = ProfiNetOption.SelectedValue;

            header += string.IsNullOrEmpty(profiNet) || profiNet.Contains("DefaultValues")
                ? string.Empty
                : (!string.IsNullOrEmpty(header) ? " | " : string.Empty) + Core.TextAppComponent.GetText(profiNet);

            // Channel width and guard interval are added only when the selected standard counts as
            // 11n. With other standards they are left out, even if they hold a value.
            if (CsvResourceConstants.IeeeStandards.IsStandard11N(ieee))
            {
                var channelWidth = ChannelWidthOption.SelectedValue;

                // Besides the please-select placeholder, a "---" value is treated as unset here,
                // which matches the placeholder assigned below when no values are available.
                header += string.IsNullOrEmpty(channelWidth) || channelWidth.Contains("DefaultValues") ||
                          channelWidth.Contains("---")
                    ? string.Empty
                    : (!string.IsNullOrEmpty(header) ? " | " : string.Empty) + Core.TextAppComponent.GetText(channelWidth);

                var guardInterval = GuardIntervalOption.SelectedValue;

                header += string.IsNullOrEmpty(guardInterval) || guardInterval.Contains("DefaultValues") ||
                          guardInterval.Contains("---")
                    ? string.Empty
                    : (!string.IsNullOrEmpty(header) ? " | " : string.Empty) + Core.TextAppComponent.GetText(guardInterval);
            }

            // An option with no available values shows "---" instead of asking the user to choose.
            // The placeholder is updated after the header is built, so it affects only later
            // rebuilds and the view.
            if (!GuardIntervalOption.AvailableValues.Any())
            {
                GuardIntervalOption.NullableDefaultValue = "---";
            }
            else
            {
                GuardIntervalOption.NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect";
            }
            if (!ChannelWidthOption.AvailableValues.Any())
            {
                ChannelWidthOption.NullableDefaultValue = "---";
            }
            else
            {
                ChannelWidthOption.NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect";
            }
            HeaderInfoText = header;
            // SettingsComplete has no backing field, so it is announced on every rebuild to make
            // the view re-read it.
            RaisePropertyChanged(() => SettingsComplete);
        }
    }
}
