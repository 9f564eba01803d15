/*
 * Holds the panel settings: a cable yes/no option, radio-button options for input type, panel type
 * and placement, and a panel Mlfb option. Its technical compare command passes the panel Mlfb
 * option's available values to the core, and the chosen article comes back through
 * ArticleSelectedAction. Every option change re-evaluates whether the command can run.
 * ShowDescription is a plain flag stored and announced only by this class.
 */
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    public class PanelOptionsViewModel : CompositionViewModel
    {
        // Ob die Beschreibung angezeigt werden soll
        private bool _showDescription;

        /// <summary>
        /// The lambdas read PanelMlfbOption when they run. The command is enabled only while that
        /// option has at least one available value.
        /// </summary>
        public PanelOptionsViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel)
        {
            // Technischen Vergleich an Core weitergeben
            ShowTechnicalCompareCommand = new DelegateCommand(() => base.Core.RequestTechnicalCompare(this.PanelMlfbOption.AvailableValues, this.ArticleSelectedAction),
                () => this.PanelMlfbOption.AvailableValues.Any());
        }

        #region Properties

        [UserSelectionBoolOption("PanelCable")]
        public YesNoOptionViewModel CableOption { get; set; }

        [UserSelectionTextOption("PanelInputType", OptionStringDisplayTypes.RadioButtons, false)]
        public TextOptionViewModel InputTypeOption { get; set; }

        [UserSelectionTextOption("PanelMlfb")]
        public TextOptionViewModel PanelMlfbOption { get; set; }

        [UserSelectionTextOption("PanelType", OptionStringDisplayTypes.RadioButtons, false)]
        public TextOptionViewModel PanelTypeOption { get; set; }

        [UserSelectionTextOption("PanelPlacement", OptionStringDisplayTypes.RadioButtons, false)]
        public TextOptionViewModel PlacementOption { get; set; }

        /// <summary>
        /// Unlike ImViewModel, the flag is not passed on to any child view model, it is only stored
        /// and announced.
        /// </summary>
        public bool ShowDescription
        {
            get { return _showDescription; }

            set
            {
                _showDescription = value;
                RaisePropertyChanged(() => ShowDescription);
            }
        }

        /// <summary>
        /// Technischen Vergleich anzeigen (externe Anwendung)
        /// </summary>
        public DelegateCommand ShowTechnicalCompareCommand { get; private set; }
        #endregion Properties

        /// <summary>
        /// Null or empty selections from the compare callback are ignored.
        /// </summary>
        private void ArticleSelectedAction(string selectedMlfb)
        {
            if (string.IsNullOrEmpty(selectedMlfb) == false)
            {
                this.PanelMlfbOption.SelectedValue = selectedMlfb;
            }
        }

        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            // Available Mlfb values can change with any option, so CanExecute is recomputed after
            // each change.
            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
        }
    }
}
