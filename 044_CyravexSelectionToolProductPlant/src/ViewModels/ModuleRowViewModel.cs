/*
 * Presents one module row: connection type, Mlfb, IO type, module scope, a temperature yes/no
 * option and two integer counts. IsFailsafe and the two mixed-module flags compare the selected
 * values with fixed key strings and are re-raised after every option change. The displayed single
 * price comes from the core. After an option change and on Refresh the cached commercial data for
 * the selected Mlfb is looked up; if it is missing, prices are requested from the core, otherwise
 * OnPricesUpdated formats the cached value. Refresh subscribes OnPricesUpdated to
 * Core.PricesUpdated and Reset removes it. GetBackup and SetBackup copy the selected values to and
 * from a ModuleRowBackup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
    public class ModuleRowViewModel : ListElementViewModel
    {
        /// <summary>
        /// Same compare pattern as the other list elements. The command is enabled only while the
        /// Mlfb option offers at least one value, and the selected article comes back through
        /// ArticleSelectedAction.
        /// </summary>
        public ModuleRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement rowModel)
            : base(core, rowModel)
        {
            // Technischen Vergleich an Core weitergeben
            ShowTechnicalCompareCommand = new DelegateCommand(() => base.Core.RequestTechnicalCompare(this.MlfbOption.AvailableValues, ArticleSelectedAction),
                () => this.MlfbOption.AvailableValues.Any());
        }

        #region Properties

        /// <summary>
        /// None of the option properties is assigned in this class. GetBackup, SetBackup,
        /// OnOptionChanged and Refresh all dereference them and expect them set.
        /// </summary>
        [UserSelectionTextOption("ConnectionType", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel ConnectionTypeOption { get; set; }

        [UserSelectionTextOption("ModuleMlfb")]
        public TextOptionViewModel MlfbOption { get; set; }

        [UserSelectionTextOption("IoType", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel ModuleTypeOption { get; set; }

        [UserSelectionTextOption("ModuleScope", OptionStringDisplayTypes.ComboBox, false)]
        public TextOptionViewModel ModuleScopeOption { get; set; }

        [UserSelectionBoolOption("Temperature")]
        public YesNoOptionViewModel TemperatureOption { get; set; }

        [UserSelectionIntegerOption("Count2", NumberOptionDisplayTypes.UpDown)]
        public NumberOptionViewModel Count2Option { get; set; }

        [UserSelectionIntegerOption("SignalCount", NumberOptionDisplayTypes.UpDown)]
        public NumberOptionViewModel CountOption { get; set; }

        /// <summary>
        /// True, wenn die Sicherheitsbaugruppe selektiert wurde
        /// </summary>
        public bool IsFailsafe
        {
            // String equality is exact and case-sensitive, and a null selection gives false.
            get { return ModuleScopeOption.SelectedValue == "PlantConfigurator.TableNames.FailsafeModules"; }
        }

        /// <summary>
        /// True, wenn eine analoge Mischbaugruppe selektiert wurde
        /// </summary>
        public bool SelectedMixedAnalogModules
        {
            // Only the exact key "PlantConfigurator.ModuleTypes.AnalogInputOutput" counts. Any
            // other IO type, or no selection, gives false.
            get { return ModuleTypeOption.SelectedValue == "PlantConfigurator.ModuleTypes.AnalogInputOutput"; }
        }

        /// <summary>
        /// True, wenn eine digitale Mischbaugruppe selektiert wurde
        /// </summary>
        public bool SelectedMixedDigitalModules
        {
            get { return ModuleTypeOption.SelectedValue == "PlantConfigurator.ModuleTypes.DigitalInputOutput"; }
        }

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);

            RaisePropertyChanged(() => IsFailsafe);
            RaisePropertyChanged(() => SelectedMixedDigitalModules); 
            RaisePropertyChanged(() => SelectedMixedAnalogModules);

            // Preis des selektierten Artikels abfragen
            if (string.IsNullOrEmpty(MlfbOption.SelectedValue) == false)
            {
                // A null result means no price for this Mlfb is cached in the core yet.
                var commercialData = base.Core.GetPrice(MlfbOption.SelectedValue);
                if (commercialData == null)
                {
                    // Nur wenn der Preis noch nicht verfügbar ist, muss der Preis neu ermittelt werden
                    // Wird die Anfrage schon bearbeitet, wird der Vorgang von der Core-Komponente
                    // selbst abgelehnt, dh. es wird keine Parallel-Anfrage zugelassen
                    SinglePrice = null;
                    // SinglePrice's setter does not notify, so clearing it needs this explicit
                    // raise for the view to drop the previous article's price.
                    RaisePropertyChanged(() => SinglePrice);
                    base.Core.RequestPrices(new List<string> { MlfbOption.SelectedValue });
                }
                else
                {
                    // The price is already cached, so the shared formatting path is reused instead
                    // of requesting it again.
                    OnPricesUpdated();
                }
            }

            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Befehl für den "Technischen Vergleich"
        /// </summary>
        public DelegateCommand ShowTechnicalCompareCommand { get; private set; }

        /// <summary>
        /// Preis für eine einzelne Baugruppe
        /// </summary>
        public string SinglePrice { get; set; }
        #endregion Properties

        /// <summary>
        /// Called back by the core after a technical compare. Null or empty keeps the current
        /// selection.
        /// </summary>
        private void ArticleSelectedAction(string selectedMlfb)
        {
            if (string.IsNullOrEmpty(selectedMlfb) == false)
            {
                MlfbOption.SelectedValue = selectedMlfb;
            }
        }

        /// <summary>
        /// Backup für Modulzeile liefern
        /// </summary>
        /// <returns></returns>
        public ModuleRowBackup GetBackup()
        {
            // Snapshot of the seven selected values, which SetBackup can restore later.
            return new ModuleRowBackup
            {
                Count2Option = Count2Option.SelectedValue,
                CountOption = CountOption.SelectedValue,
                ConnectionType = this.ConnectionTypeOption.SelectedValue,
                Mlfb = this.MlfbOption.SelectedValue,
                ModuleType = this.ModuleTypeOption.SelectedValue,
                ModuleScope = this.ModuleScopeOption.SelectedValue,
                Temperature = TemperatureOption.YesChecked
            };
        }

        /// <summary>
        /// Verarbeitung des Veränderns einer Preis-Liste
        /// </summary>
        private void OnPricesUpdated()
        {
            // Runs as the Core.PricesUpdated handler and is also called directly. With no Mlfb
            // selected it changes nothing.
            if (!string.IsNullOrEmpty(MlfbOption.SelectedValue))
            {
                // Cleared first. If the core still has no data, the method returns below without
                // raising a change notification.
                SinglePrice = null;

                var commercialData = base.Core.GetPrice(MlfbOption.SelectedValue);
                if (commercialData == null)
                {
                    return;
                }

                // The displayed text is built from the entry's currency and the value of
                // commercialData.GetPrice(1), and then announced explicitly.
                SinglePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1), false, true);
                RaisePropertyChanged(() => SinglePrice);
            }
        }

        #region ViewModelBase members

        /// <summary>
        /// ViewModel aktiviert
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // Each call adds another subscription, because event += does not check for duplicates.
            // Refresh and Reset must therefore be called in pairs.
            Core.PricesUpdated += OnPricesUpdated;

            if (string.IsNullOrEmpty(MlfbOption.SelectedValue) == false)
            {
                // Same lookup as in OnOptionChanged, except that SinglePrice is not cleared before
                // requesting prices.
                var commercialData = base.Core.GetPrice(MlfbOption.SelectedValue);
                if (commercialData == null)
                {
                    // Nur wenn der Preis noch nicht verfügbar ist, muss der Preis neu ermittelt werden
                    // Wird die Anfrage schon bearbeitet, wird der Vorgang von der Core-Komponente
                    // selbst abgelehnt, dh. es wird keine Parallel-Anfrage zugelassen
                    base.Core.RequestPrices(new List<string> { MlfbOption.SelectedValue });
                }
                else
                {
                    OnPricesUpdated();
                }
            }
        }

        /// <summary>
        /// ViewModel deaktiviert
        /// </summary>
        public override void Reset()
        {
            // Unsubscribed before the base reset, so no price update reaches this row after it has
            // been deactivated.
            Core.PricesUpdated -= OnPricesUpdated;

            base.Reset();
        }

        #endregion ViewModelBase members

        /// <summary>
        /// Setzt die Wertebelegung anhand eines Backups
        /// </summary>
        /// <param name="backup">Backup</param>
        public void SetBackup(ModuleRowBackup backup)
        {
            // The null check comes before any assignment, so a null backup leaves every option
            // unchanged.
            if (backup == null)
                throw new ArgumentNullException("backup");

            // Options are assigned one after another in this sequence: scope, type, Mlfb, both
            // counts, connection type, temperature.
            this.ModuleScopeOption.SelectedValue = backup.ModuleScope;
            this.ModuleTypeOption.SelectedValue = backup.ModuleType;
            this.MlfbOption.SelectedValue = backup.Mlfb;
            this.CountOption.SelectedValue = backup.CountOption;
            this.Count2Option.SelectedValue = backup.Count2Option;
            this.ConnectionTypeOption.SelectedValue = backup.ConnectionType;
            this.TemperatureOption.YesChecked = backup.Temperature;
        }
    }
}
