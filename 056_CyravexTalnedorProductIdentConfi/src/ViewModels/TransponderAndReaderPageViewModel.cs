/*
 * Presents the transponder and reader page of the RFID configurator: attributed properties bind
 * option keys from the user-selection engine, and a few computed properties derive display values
 * from them. The constructor forwards the core, its "TransponderAndReaderPage" page, the
 * "RfidConfigurator" name and an icon path to IdentPageViewModel, and keeps a ServiceWrapper whose
 * current device type decides which system groups are visible. Derived properties are computed on
 * each read and have no backing state, so whenever any option changes, OnOptionChanged
 * re-announces the two that depend on option values, MaxReadDistanceMeter and ShowConflictMessage.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

// ReSharper disable InconsistentNaming
// ReSharper disable ObsoleteAttributeUsage

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class TransponderAndReaderPageViewModel : IdentPageViewModel
    {
        public TransponderAndReaderPageViewModel(
            IUserSelectionConfiguratorCore core,
            ServiceWrapper serviceWrapper
            )
            : base(core, core.GetPage("TransponderAndReaderPage"), "RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
            // Kept only for reading CurrentDevice in the visibility getters; the device is looked
            // up again on every read, not captured at construction.
            this._serviceWrapper = serviceWrapper;
        }

        [IdentArticleListOption("AntennaAccessoryRows")]
        public ArticleListViewModel AntennaAccessoryList
        {
            get;
            set;
        }

        [UserSelectionTextOption("AntennaCable", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel AntennaCableOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("AntennaMlfb", OptionStringDisplayTypes.None)]
        public TextOptionViewModel AntennaMlfbOption
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("AntennaCount")]
        public NumberOptionViewModel AntennaCountOption
        {
            get;
            set;
        }

        /// <summary>
        /// Despite the Rows key and the List name, this is a text option, not an article list.
        /// </summary>
        [UserSelectionTextOption("HandheldAntennaCableRows", OptionStringDisplayTypes.None)]
        public TextOptionViewModel HandheldAntennaCableList
        {
            get;
            set;
        }

        [UserSelectionTextOption("HandheldAntennaMlfb", OptionStringDisplayTypes.None)]
        public TextOptionViewModel HandheldAntennaMlfbOption
        {
            get;
            set;
        }

        [IdentArticleListOption("HandheldReaderAccessoryRows")]
        public ArticleListViewModel HandheldReaderAccessoryList
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("HandheldReaderCount")]
        public NumberOptionViewModel HandheldReaderCountOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("HandheldReaderMlfb", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel HandheldReaderMlfbOption
        {
            get;
            set;
        }

        [IdentArticleListOption("HandheldReaderSparePartsRows")]
        public ArticleListViewModel HandheldReaderSparePartsList
        {
            get;
            set;
        }

        /// <summary>
        /// Both conflict options use the Error display type; the other text options on this page
        /// use Detail or None.
        /// </summary>
        [UserSelectionTextOption("HandheldReaderTransponderConflict", OptionStringDisplayTypes.Error)]
        public TextOptionViewModel HandheldReaderTransponderConflictOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("IdentTransponderDevice", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel
            IdentTransponderDevice { get; set; }

        /// <summary>
        /// Formats the max read distance option divided by 1000 as a culture-specific string, or
        /// returns null when the option is hidden or has no value.
        /// </summary>
        public string MaxReadDistanceMeter
        {
            get
            {
                // A hidden option yields null whatever its stored value, so the view shows nothing
                // instead of a stale number.
                if (!this.MaxReadDistanceMeterOption.ShowOption)
                {
                    return null;
                }
                // Casting the divisor to double? forces floating-point, lifted division: 2500
                // gives 2.5 instead of integer 2, and a null selected value gives null rather than
                // an exception.
                var result = this.MaxReadDistanceMeterOption.SelectedValue / (double?)1000;
                if (result == null)
                {
                    return null;
                }
                // Uses the app's current culture, so 2.5 appears as "2.5" or "2,5" depending on
                // its decimal separator.
                return result.Value.ToString(this.Core.LocaleAppComponent.CurrentCulture);
            }
        }

        [UserSelectionIntegerOption("MaxReadDistanceMeter", NumberOptionDisplayTypes.Editbox)]
        public NumberOptionViewModel MaxReadDistanceMeterOption
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("MaxReadDistanceMillimeter", NumberOptionDisplayTypes.Editbox)]
        public NumberOptionViewModel MaxReadDistanceMillimeterOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("MinReadDistanceConflict", OptionStringDisplayTypes.Error)]
        public TextOptionViewModel MinReadDistanceConflictOption
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("MinReadDistanceMillimeter", NumberOptionDisplayTypes.Editbox)]
        public NumberOptionViewModel MinReadDistanceMillimeterOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("OptionalAntennaMlfb", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel OptionalAntennaMlfbOption
        {
            get;
            set;
        }

        [IdentArticleListOption("ReaderAccessoryRows")]
        public ArticleListViewModel ReaderAccessoryList
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("ReaderCount")]
        public NumberOptionViewModel ReaderCountOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("ReaderMlfb", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel ReaderMlfbOption
        {
            get;
            set;
        }

        /// <summary>
        /// True when the selected transponder details or reader details flag a conflict; a missing
        /// selection (null details) counts as no conflict.
        /// </summary>
        public bool ShowConflictMessage
        {
            get
            {
                // The null check comes before ShowConflict so that an unselected option doesn't
                // throw.
                if (this.TransponderMlfbOption.SelectedValueWithDetails != null && this.TransponderMlfbOption.SelectedValueWithDetails.ShowConflict)
                {
                    return true;
                }
                if (this.ReaderMlfbOption.SelectedValueWithDetails != null && this.ReaderMlfbOption.SelectedValueWithDetails.ShowConflict)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// RfidSystems and HandheldSystems show ident transponders, while IdentPlantConfiguration,
        /// which shows both system groups below, does not.
        /// </summary>
        public bool ShowIdentTranponders
        {
            get
            {
                return this._serviceWrapper.CurrentDevice.DeviceTypeId == "RfidSystems" || this._serviceWrapper.CurrentDevice.DeviceTypeId == "HandheldSystems";
            }
        }

        /// <summary>
        /// RfidSystems shows only the RFID group, HandheldSystems only the handheld group and
        /// IdentPlantConfiguration both; any other device type shows neither, and the comparisons
        /// are exact and case-sensitive.
        /// </summary>
        public bool ShowRfidSystems
        {
            get
            {
                return this._serviceWrapper.CurrentDevice.DeviceTypeId == "RfidSystems" || this._serviceWrapper.CurrentDevice.DeviceTypeId == "IdentPlantConfiguration";
            }
        }

        public bool ShowHandheldSystems
        {
            get
            {
                return this._serviceWrapper.CurrentDevice.DeviceTypeId == "HandheldSystems" || this._serviceWrapper.CurrentDevice.DeviceTypeId == "IdentPlantConfiguration";
            }
        }

        [IdentArticleListOption("TransponderAccessoryRows")]
        public ArticleListViewModel TransponderAccessoryList
        {
            get;
            set;
        }

        [UserSelectionIntegerOption("TransponderCount")]
        public NumberOptionViewModel TransponderCountOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("TransponderMlfb", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel TransponderMlfbOption
        {
            get;
            set;
        }

        private readonly ServiceWrapper _serviceWrapper;

        /// <summary>
        /// Calls the base handler first, then raises change notifications for the two derived
        /// properties, since their getters read option values and nothing else announces them; the
        /// device-based Show properties are not re-raised.
        /// </summary>
        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            this.RaisePropertyChanged(() => this.MaxReadDistanceMeter);
            this.RaisePropertyChanged(() => this.ShowConflictMessage);
        }
    }
}
