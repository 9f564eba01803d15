/*
 * Holds the accessory choices of the import configurator, grouped by device family: each family
 * has a yes/no option and one or more text options. Each of those properties carries an attribute
 * with a key string, and some also set the MlfbString display type. Nothing in this class assigns
 * those option properties, so something outside fills them through their public setters. The only
 * state the class builds for itself is the base-unit presenter. Refresh recreates it after the
 * base refresh from a child of the page's composition, and Reset resets it before the base page
 * resets.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class AccessoryPageViewModel : PageViewModel
    {
        /// <summary>
        /// Backing field of Et200SpBaseUnitOption. Init writes this field directly rather than
        /// going through the property setter, so replacing the presenter during Refresh raises no
        /// property-changed notification.
        /// </summary>
        private BaseUnitViewModel _baseUnitPresenter;

        public AccessoryPageViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel, "TiaPortal.ImportConfigurator", "/Program.TiaPortalOpenness;component/Views/Icons/")
        {
            // Asks the base page to show its description.
            ShowDescription = true;
        }

        /// <summary>
        /// Overridden to false, as on the conflict, conversion and unknown-device pages. The result
        /// page keeps the base behaviour.
        /// </summary>
        public override bool DisableIfInvisible => false;

        [UserSelectionTextOption("AccessoryPage_ET200ISPAccessory_PowerSupplyOption")]
        public TextOptionViewModel Et200IspPowerSupplyOption { get; set; }

        [UserSelectionTextOption("AccessoryPage_ET200ISPAccessory_TerminalModuleOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel Et200IspTerminalModuleOption { get; set; }

        /// <summary>
        /// The yes/no options are keyed by a bare family string, while the text options use longer
        /// page-prefixed keys.
        /// </summary>
        [UserSelectionBoolOption("ET200ISP")]
        public YesNoOptionViewModel Et200IspVisiblity { get; set; }

        [UserSelectionTextOption("AccessoryPage_ET200MPAccessory_FrontPlugOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel Et200MpFrontPlugOption { get; set; }

        [UserSelectionBoolOption("ET200MP")]
        public YesNoOptionViewModel Et200MpVisibility { get; set; }

        /// <summary>
        /// Unlike the other options, this property has no attribute and holds a whole sub view
        /// model. Setting it raises a change notification for the view.
        /// </summary>
        public BaseUnitViewModel Et200SpBaseUnitOption
        {
            get
            {
                return _baseUnitPresenter;
            }
            set
            {
                _baseUnitPresenter = value;
                RaisePropertyChanged(() => Et200SpBaseUnitOption);
            }
        }

        [UserSelectionBoolOption("AccessoryPage_ET200SPAccessory_BaseUnitsOptionsVisibility")]
        public YesNoOptionViewModel Et200SpBaseUnitOptionVisibility { get; set; }

        [UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BusAdapterOption")]
        public TextOptionViewModel Et200SpBusAdapterOption { get; set; }

        [UserSelectionTextOption("AccessoryPage_ET200SPAccessory_MemoryCardMlfbOption")]
        public TextOptionViewModel Et200SpMemoryCardOption { get; set; }

        [UserSelectionBoolOption("ET200SP")]
        public YesNoOptionViewModel Et200SpVisibility { get; set; }

        [UserSelectionTextOption("AccessoryPage_ET200SAccessory_TerminalModuleOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel Et200STerminalModuleOption { get; set; }

        [UserSelectionBoolOption("ET200S")]
        public YesNoOptionViewModel Et200SVisibility { get; set; }

        [UserSelectionTextOption("AccessoryPage_S71500Accessory_FrontPlugOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel S71500FrontPlugOption { get; set; }

        [UserSelectionTextOption("AccessoryPage_S71500Accessory_MemoryCardMlfbOption")]
        public TextOptionViewModel S71500MemoryCardMlfbOption { get; set; }

        [UserSelectionBoolOption("S71500")]
        public YesNoOptionViewModel S71500Visibility { get; set; }

        [UserSelectionTextOption("AccessoryPage_S7300Accessory_FrontPlugOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel S7300FrontPlugOption { get; set; }

        [UserSelectionTextOption("AccessoryPage_S7300Accessory_MemoryCardMlfbOption")]
        public TextOptionViewModel S7300MemoryCardMlfbOption { get; set; }

        [UserSelectionBoolOption("S7300")]
        public YesNoOptionViewModel S7300Visibility { get; set; }

        [UserSelectionTextOption("AccessoryPage_S7400Accessory_FrontPlugOption", OptionStringDisplayTypes.MlfbString)]
        public TextOptionViewModel S7400FrontPlugOption { get; set; }

        [UserSelectionTextOption("AccessoryPage_S7400Accessory_MemoryCardMlfbOption")]
        public TextOptionViewModel S7400MemoryCardMlfbOption { get; set; }

        [UserSelectionBoolOption("S7400")]
        public YesNoOptionViewModel S7400Visibility { get; set; }

        private void Init()
        {
            // The 'as' cast passes null to the presenter when the composition child is missing or
            // is not a UserSelectionConfiguratorComposition.
            _baseUnitPresenter = new BaseUnitViewModel(Core,
                Core.GetCompositionChild(CompositionModel, "AccessoryPage_ET200SPAccessory_BaseUnitsOption") as UserSelectionConfiguratorComposition);
            // The new presenter is refreshed at once so that it is filled before the view reads
            // it.
            _baseUnitPresenter.Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Init runs after base.Refresh. Every Refresh builds a new presenter and drops the
            // previous one without resetting it.
            Init();
        }

        public override void Reset()
        {
            // The null check covers a Reset that arrives before any Refresh has created the
            // presenter.
            _baseUnitPresenter?.Reset();

            base.Reset();
        }
    }
}
