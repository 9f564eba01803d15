/*
 * Serves the stretch between the two devices: it exposes distance, data rate, free-space-loss and
 * Fresnel-radius options, localized "value unit" strings for three of them, and a completion
 * status. Refresh raises notifications for these computed properties and subscribes to
 * Core.Model.ObjectChanged, removing any earlier subscription first, so every object change
 * refreshes them; Reset unsubscribes. BuildStretchPrintData packs localized headers and the same
 * formatted strings into a print object.
 */
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Controls;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    public class PropertiesStretchViewModel : PageViewModel
    {
        #region Constructor

        public PropertiesStretchViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel)
            : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
        }

        #endregion

        #region Variables

        /// <summary>
        /// Places the selected value before the unit text with one space; for example, a value of
        /// 120 and a unit text of "m" give "120 m".
        /// </summary>
        private const string BaseString = "{0} {1}";

        #endregion


        #region Properties

        /// <summary>
        /// Yields an empty string when the option is not set; otherwise it formats the selected
        /// value with the localized meter unit.
        /// </summary>
        public string AntennaDistanceGraphic
        {
            get { return AntennaDistanceOption == null ? string.Empty : string.Format(BaseString, AntennaDistanceOption.SelectedValue, Core.TextAppComponent.GetText("WlanDistanceCalculator.Units.Meter")); }
        }

        [UserSelectionIntegerOption("AntennaDistance", NumberOptionDisplayTypes.CustomSlider)]
        public NumberOptionViewModel AntennaDistanceOption { get; set; }

        [DataRateOption("DataRate", OptionStringDisplayTypes.ControlList, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionWithUnitControlViewModel DataRateOption { get; set; }

        public string FreeSpaceLossGraphic
        {
            get { return FreeSpaceLossOption == null ? string.Empty : string.Format(BaseString, FreeSpaceLossOption.SelectedValue, Core.TextAppComponent.GetText("WlanDistanceCalculator.Units.dB")); }
        }

        [UserSelectionTextOption("FreeSpaceLoss", OptionStringDisplayTypes.TextBlockWithLabel, false)]
        public TextOptionViewModel FreeSpaceLossOption { get; set; }

        public PropertiesStatusViewModel PropertiesStatus
        {
            get { return PropertiesStatusViewModel.GetStatusViewModel(WlanDistanceStructureHelper.GetStretchCompleted(Core.Model)); }
        }

        /// <summary>
        /// Reads RaduisFresnelZoneOption and formats it with the same meter unit as the distance.
        /// </summary>
        public string RadiusFresnelZoneGraphic
        {
            get { return RaduisFresnelZoneOption == null ? string.Empty : string.Format(BaseString, RaduisFresnelZoneOption.SelectedValue, Core.TextAppComponent.GetText("WlanDistanceCalculator.Units.Meter")); }
        }

        [UserSelectionTextOption("RadiusFresnelZone", OptionStringDisplayTypes.TextBlockWithLabel, false)]
        public TextOptionViewModel RaduisFresnelZoneOption { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Captures the current option state when called; unset options give empty strings, and the
        /// data rate is not included.
        /// </summary>
        public StretchPrintObject BuildStretchPrintData()
        {
            return new StretchPrintObject
            {
                DistanceHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Distance"),
                Distance = AntennaDistanceGraphic,
                RadiusFresnelZoneHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.RadiusFresnelZone"),
                RadiusFresnelZone = RadiusFresnelZoneGraphic,
                FreeSpaceLossHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.FreeSpaceLoss"),
                FreeSpaceLoss = FreeSpaceLossGraphic,
            };
        }

        /// <summary>
        /// Sender and event data are ignored; any object change in the model refreshes all the
        /// computed properties.
        /// </summary>
        private void OnModelChanged(object sender, Cyravex.ComponentModel.ObjectChangedEventArgs e)
        {
            RefreshProperties();
        }

        public override void Refresh()
        {
            base.Refresh();

            RefreshProperties();

            // Removing the handler before adding it prevents duplicate subscriptions when Refresh
            // runs more than once.
            Core.Model.ObjectChanged -= OnModelChanged;
            Core.Model.ObjectChanged += OnModelChanged;
        }

        /// <summary>
        /// Raises notifications only for the status and the three formatted strings; the option
        /// properties themselves get no notification.
        /// </summary>
        private void RefreshProperties()
        {
            RaisePropertyChanged(() => PropertiesStatus);
            RaisePropertyChanged(() => RadiusFresnelZoneGraphic);
            RaisePropertyChanged(() => AntennaDistanceGraphic);
            RaisePropertyChanged(() => FreeSpaceLossGraphic);
        }

        public override void Reset()
        {
            Core.Model.ObjectChanged -= OnModelChanged;

            base.Reset();
        }

        #endregion
    }
}
