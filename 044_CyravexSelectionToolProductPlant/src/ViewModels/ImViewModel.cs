/*
 * Presents one list element of the selection model, built around an Mlfb text option plus a memory
 * card text option, and hands a technical compare request to the core. The core receives the Mlfb
 * option's available values and a callback that writes the chosen value back into that option.
 * HasErrors, SelectedDeviceType, ShowUnitName and UnitName are computed on each read from the Mlfb
 * option, so OnOptionChanged re-raises them after every option change. A RuntimeOptionViewModel
 * built from the same core and element is owned here, and ShowDescription, Refresh and Reset are
 * passed on to it.
 */
using System;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    public class ImViewModel : ListElementViewModel
    {
        private bool _showDescription;

        /// <summary>
        /// The command lambdas read MlfbOption only when they run, so the option only has to be
        /// assigned before the command is executed or queried. The command can execute only while
        /// the option has at least one available value.
        /// </summary>
        public ImViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
            // Technischen Vergleich an Core weitergeben
            ShowTechnicalCompareCommand = new DelegateCommand(() => base.Core.RequestTechnicalCompare(this.MlfbOption.AvailableValues, this.ArticleSelectedAction),
                () => this.MlfbOption.AvailableValues.Any());

            // Gets the same core and list element model, so both view models work on one and the
            // same element.
            RuntimeOptionViewModel = new RuntimeOptionViewModel(Core, listElementModel);
        }

        #region Properties

        [UserSelectionTextOption("PeripheryMemoryCard")]
        public TextOptionViewModel MemoryCardMlfbOption { get; set; }

        /// <summary>
        /// Nothing in this class assigns this property. Every member that reads it, except
        /// HasErrors, throws while it is still null.
        /// </summary>
        [UserSelectionTextOption("ImMlfb")]
        public TextOptionViewModel MlfbOption { get; set; }

        public override bool HasErrors
        {
            // A null option counts as no error. Otherwise an empty AvailableValues list means an
            // error, for example zero remaining articles gives true.
            get { var option = MlfbOption; return option == null ? false : option.AvailableValues.Any() == false; }
        }

        public RuntimeOptionViewModel RuntimeOptionViewModel { get; private set; }

        public string SelectedDeviceType
        {
            // The "as string" cast yields null both for a missing "DeviceType" key and for a value
            // that is not a string.
            get { object result; if (MlfbOption.Option.Properties.TryGetValue("DeviceType", out result)) return result as string; return null; }
        }

        /// <summary>
        /// Ob die Beschreibung angezeigt werden soll
        /// </summary>
        public bool ShowDescription
        {
            get { return _showDescription; }

            set
            {
                _showDescription = value;
                // Forwarded to the runtime option view model before notifying, so both carry the
                // same flag when bindings react.
                RuntimeOptionViewModel.ShowDescription = _showDescription;
                RaisePropertyChanged(() => ShowDescription);
            }
        }

        /// <summary>
        /// Technischen Vergleich anzeigen (externe Anwendung)
        /// </summary>
        public DelegateCommand ShowTechnicalCompareCommand { get; private set; }

        /// <summary>
        /// TRUE, wenn die Einheitenbezeichnung angezeigt werden kann
        /// </summary>
        public bool ShowUnitName
        {
            // True as soon as the key exists, whatever its value is.
            get { return MlfbOption.Option.Properties.ContainsKey("UnitName"); }
        }

        /// <summary>
        /// A missing key gives String.Empty rather than null, and the hard cast requires the stored
        /// value to be a string.
        /// </summary>
        public string UnitName
        {
            // Tag "UnitName" liefert die präfikslierte Bezeichnung (l., sys.,..)
            get { return MlfbOption.Option.Properties.ContainsKey("UnitName") ? (string)MlfbOption.Option.Properties["UnitName"] : String.Empty; }
        }

        #endregion Properties

        /// <summary>
        /// Invoked through the core after a technical compare. A null or empty selection leaves the
        /// current Mlfb value untouched.
        /// </summary>
        private void ArticleSelectedAction(string selectedMlfb)
        {
            if (string.IsNullOrEmpty(selectedMlfb) == false)
            {
                MlfbOption.SelectedValue = selectedMlfb;
            }
        }

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            // These properties have no backing fields, so they are re-announced after each option
            // change, and the command's CanExecute is re-evaluated against the new available
            // values.
            RaisePropertyChanged(() => SelectedDeviceType);
            RaisePropertyChanged(() => UnitName);
            RaisePropertyChanged(() => ShowUnitName);
            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
        }

        #region ViewModelBase Members

        public override void Refresh()
        {
            base.Refresh();
            this.RuntimeOptionViewModel.Refresh();
        }

        public override void Reset()
        {
            // Teardown runs in the reverse order of Refresh: the runtime option view model first,
            // then the base.
            this.RuntimeOptionViewModel.Reset();
            base.Reset();
        }

        #endregion ViewModelBase Members
    }
}
