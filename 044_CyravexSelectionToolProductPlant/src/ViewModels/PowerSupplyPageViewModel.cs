/*
 * Configures the power supply page: yes/no options for automatic creation and redundancy,
 * combo-box text options for concurrency factor, input voltage and product line, and an
 * information text option. It uses the plant configurator module name and icon path, and its
 * Description is a fixed key string.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    /// <summary>
    /// Seite für das Spannungsversorgungsbaustein im Konfigurationsbaum
    /// </summary>
    public class PowerSupplyPageViewModel : PageViewModel
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PowerSupplyPageViewModel"/>Klasse.
        /// </summary>
        /// <param name="core">Core-Komponente</param>
        /// <param name="compositionModel">"Composition" für Parameter</param>
        public PowerSupplyPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel, PlantConfiguratorMainViewModel.ApplikationModuleName, "/Product.PlantConfigurator;component/Views/Icons/")
        {
        }

        #region Properties

        [UserSelectionBoolOption("AutoCreate")]
        public YesNoOptionViewModel AutoCreateOption { get; set; }

        [UserSelectionTextOption("ConcurrencyFactor", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel ConcurrencyFactorOption { get; set; }

        /// <summary>
        /// Returns the same constant string for every instance and does not read the composition
        /// model.
        /// </summary>
        public override string Description
        {
            get { return "PlantConfigurator.PowerSupply.Description"; }
        }

        [UserSelectionBoolOption("Redundancy")]
        public YesNoOptionViewModel RedundancyOption { get; set; }

        /// <summary>
        /// Declared with the InfoText display type, unlike the combo-box text options on this page.
        /// </summary>
        [UserSelectionTextOption("Information", OptionStringDisplayTypes.InfoText, false)]
        public TextOptionViewModel InformationOption { get; set; }

        [UserSelectionTextOption("InputVoltage", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel InputVoltageOption { get; set; }

        /// <summary>
        /// Declared as a combo box like ConcurrencyFactorOption and InputVoltageOption. Like every
        /// option property here, it is not assigned in this class.
        /// </summary>
        [UserSelectionTextOption("ProductLine", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel ProductLineOption { get; set; }

        #endregion Properties
    }
}
