/*
 * Defines the option page of the plant configurator that sits beside the result page. Each option
 * property carries an attribute that names its selection option key, and the icon and description
 * are fixed values. Most text options show only the display value and are marked resettable. The
 * load feeder type and overload relay type options show both display and native value and are not
 * resettable. The two yes/no options use the bool option attribute.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public class GlobalSettingsPageViewModel : PageViewModel
    {
        #region Constructors

        /// <summary>
        /// Hands the product key and icon folder to the base page; IconPath repeats the same folder
        /// string, so the two must be changed together.
        /// </summary>
        public GlobalSettingsPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel)
            : base(core, pageModel, "SiriusPlantConfigurator", "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/")
        {
        }

        #endregion

        #region Properties

        public override string IconPath
        {
            get { return string.Format("pack://application:,,,{0}Verbraucherabzweig.png", "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/"); }
        }

        /// <summary>
        /// The attribute arguments are the option key, the display mode and false; Resetable is set
        /// explicitly on the resettable options only.
        /// </summary>
        [UserSelectionTextOption("CategoryAndVoltage", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel CategoryAndVoltageOption { get; set; }

        [UserSelectionTextOption("ConnectionType", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel ConnectionTypeOption { get; set; }

        [UserSelectionBoolOption("Connector")]
        public YesNoOptionViewModel ConnectorOption { get; set; }

        [UserSelectionTextOption("ControlSupplyVoltage", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel ControlSupplyVoltageOption { get; set; }

        [UserSelectionTextOption("ControlSupplyVoltageType", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel ControlSupplyVoltageTypeOption { get; set; }

        [UserSelectionTextOption("Current", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel CurrentOption { get; set; }

        public override string Description
        {
            // Returns a text resource key of the same kind that the result page resolves through
            // the text component, not the final sentence.
            get { return "SiriusPlantConfigurator.Page.GlobalSettingsPage.Description"; }
        }

        /// <summary>
        /// Shows display and native value together, and leaves out Resetable, unlike the
        /// neighbouring text options.
        /// </summary>
        [UserSelectionTextOption("LoadFeederType", OptionStringDisplayTypes.DisplayAndNativeValue, false)]
        public TextOptionViewModel LoadFeederTypeOption { get; set; }

        [UserSelectionTextOption("OverloadRelayType", OptionStringDisplayTypes.DisplayAndNativeValue, false)]
        public TextOptionViewModel OverloadRelayTypeOption { get; set; }

        [UserSelectionTextOption("Power", OptionStringDisplayTypes.DisplayValue, false, Resetable = true)]
        public TextOptionViewModel PowerOption { get; set; }

        [UserSelectionBoolOption("Preassembled")]
        public YesNoOptionViewModel PreassembledOption { get; set; }

        public override bool DisableIfInvisible
        {
            // Returns false, which overrides the base behaviour so this page is not disabled when
            // it is hidden.
            get { return false; }
        }

        #endregion
    }
}
