/*
 * Builds the antenna detail page for one of two WLAN participants, where the participant id "0"
 * maps to DevicePage1/AntennaPage1 and any other id to the second pages. The page reads the
 * participant's device MLFB from the model to decide whether the antenna is external. It shows the
 * antenna name and an article image for the chosen antenna MLFB. It can open a modal selection
 * dialog in antenna mode. The dialog result is written back into AntennaMlfbOption, and option or
 * model changes re-derive the name, image, flags, status and command state. Refresh attaches the
 * model-change handler and Reset detaches it and disposes the image.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Controls;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Dialog;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Dialogs;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    /// <summary>
    /// Page view model whose option properties are bound through the UserSelection attributes. Its
    /// derived values (name, image, status) are recomputed on every option change and every model
    /// ObjectChanged event.
    /// </summary>
    public class PropertiesAntennaViewModel : PageViewModel
    {
        #region Konstanten

        /// <summary>
        /// Text the attributed options show when they hold no value; it is used by the amount and
        /// cable-length options.
        /// </summary>
        private const string NullableDefaultValue = "-";

        #endregion

        #region Felder
        private readonly IProductService _productService;

        /// <summary>
        /// Radio licences keyed by string; they are not read here and are only passed on to the
        /// antenna selection dialog.
        /// </summary>
        private readonly Dictionary<string, List<RadioLicenceObject>> _radioLicences;

        /// <summary>
        /// Participant index as a string; "0" selects the first device and antenna pages, "1" the
        /// second device page. Any other value yields an empty device MLFB and falls through to
        /// AntennaPage2 in the cable and status checks.
        /// </summary>
        private readonly string _wlanParticipantId;

        private string _antennaName = string.Empty;

        /// <summary>
        /// Current article image; it is disposed whenever it is replaced or cleared (see
        /// SetArticleImage and Reset).
        /// </summary>
        private IGraphicPresenterArea _articleImage;

        /// <summary>
        /// Open antenna dialog, or null when none is open; it is set in OpenAntennaChangeDialog and
        /// cleared by the close-signal handler.
        /// </summary>
        private SelectWlanDistanceConfiguratorViewModel _selectWlanDistanceConfiguratorViewModel;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PropertiesAntennaViewModel"/> Klasse.
        /// </summary>
        /// <param name="wlanParticipant">The wlanParticipant.</param>
        /// <param name="core">Der <see cref="IUserSelectionConfiguratorCore"/>.</param>
        /// <param name="pageModel">Die Seiten Modell.</param>
        /// <param name="productService">Der Produkt Service.</param>
        /// <param name="radioLicences">Die gefilterten Funklizenzen</param>
        public PropertiesAntennaViewModel(string wlanParticipant, IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences) : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            // The base constructor has already run with the product key and icon path before these
            // fields are stored.
            this._wlanParticipantId = wlanParticipant;
            this._productService = productService;
            this._radioLicences = radioLicences;
            // Commands are created last, so the can-execute delegate can rely on the product
            // service and participant id already being set.
            this.CreateCommands();
        }

        #endregion

        #region öffentliche Eigenschaften

        /// <summary>
        /// Number of antennas; CreateImage parses its SelectedValue to choose the image variant,
        /// and the value 1 is used when the option is empty.
        /// </summary>
        [UserSelectionTextOption("AntennaAmount", OptionStringDisplayTypes.Short, false, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionViewModel AntennaAmountOption { get; set; }

        /// <summary>
        /// Ruft ab, ob die Antenne extern ist, abhängig von der gewählten Baugruppe.
        /// </summary>
        public bool AntennaIsExternal
        {
            get
            {
                // The result is re-evaluated on every read from the participant's device MLFB, so
                // callers must raise PropertyChanged themselves after model changes
                // (OnModelChanged and OnOptionChanged do).
                return !WlanDistanceConfigurationHelper.IsAntennaInternal(this._productService, this.GetParticipantMlfb());
            }
        }

        /// <summary>
        /// The selected antenna article number; it drives the name, the image and the initial
        /// selection in the dialog, and it is written back when the dialog closes without cancel.
        /// </summary>
        [UserSelectionTextOption("AntennaMlfb", OptionStringDisplayTypes.Symbol, false)]
        public TextOptionViewModel AntennaMlfbOption { get; set; }

        /// <summary>
        /// Ruft den Namen der Antenne ab oder legt diesen fest.
        /// </summary>
        public string AntennaName 
        {
            get
            {
                return this._antennaName;
            }
            
            set
            {
                // Equal strings raise no notification, which keeps the repeated recomputation in
                // the change handlers from flooding the view.
                if (this._antennaName == value)
                {
                    return;
                }

                this._antennaName = value;
                this.RaisePropertyChanged(() => this.AntennaName);
            }
        }

        /// <summary>
        /// Ruft das Artikel-Bild für den Teilnemher und die gewählete Antenne ab oder legt diese fest.
        /// </summary>
        public IGraphicPresenterArea ArticleImage
        {
            get
            {
                return this._articleImage;
            }

            set
            {
                // Reference comparison: the same presenter instance is not re-announced, and
                // SetArticleImage relies on this to skip disposal when CreateImage returns the
                // existing object.
                if (ReferenceEquals(this._articleImage, value))
                {
                    return;
                }

                this._articleImage = value;
                this.RaisePropertyChanged(() => this.ArticleImage);
            }
        }

        // Projektierte Leitungslängen

        [CableLengthOption("CableAccessPointToAntenna", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CableAccessPointToAntenna { get; set; }

        /// <summary>
        /// Each cable-length option is keyed by its segment between access point, lightning
        /// protection, panel feedthrough and antenna, and each shows "-" when empty.
        /// </summary>
        [CableLengthOption("CableAccessPointToLightningProtection", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CableAccessPointToLightningProtection { get; set; }

        [CableLengthOption("CableAccessPointToPanelFeedthrough", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CableAccessPointToPanelFeedthrough { get; set; }

        [CableLengthOption("CableLightningProtectionToAntenna", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CableLightningProtectionToAntenna { get; set; }

        [CableLengthOption("CablePanelFeedthroughToAntenna", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CablePanelFeedthroughToAntenna { get; set; }

        [CableLengthOption("CablePanelFeedthroughToLightningProtection", OptionStringDisplayTypes.Short, NullableDefaultValue = NullableDefaultValue)]
        public TextOptionWithUnitControlViewModel CablePanelFeedthroughToLightningProtection { get; set; }

        /// <summary>
        /// Ruft ab ob man Kabellängen angeben darf ist, abhängig von der gewählten Baugruppe.
        /// </summary>
        public bool CableSelected
        {
            get
            {
                // The result is computed from the model on each read; the change handlers raise
                // its notification.
                return this.IsCableSelected();
            }
        }

        /// <summary>
        /// Opens the antenna dialog; it is enabled only while the antenna is external, and it is
        /// created once in CreateCommands.
        /// </summary>
        public DelegateCommand ChangeAntennaCommand { get; set; }

        // Einspeisung in Schaltschrank / Gebäude
        [UserSelectionBoolOption("PanelFeedthrough")]
        public YesNoOptionViewModel ControlCabinetFeedthroughOption { get; set; }
        
        // Blitzschutz
        [UserSelectionBoolOption("LightningProtection")]
        public YesNoOptionViewModel LightningProtectionOption { get; set; }

        /// <summary>
        /// Ruft das Properties-Status-Element ab.
        /// </summary>
        public PropertiesStatusViewModel PropertiesStatus
        {
            get
            {
                // Uses the same "0" to page mapping as IsCableSelected, so any id other than "0"
                // checks AntennaPage2.
                var pageName = this._wlanParticipantId == "0" ? "AntennaPage1" : "AntennaPage2";
                // The page counts as complete when the antenna data is complete or the device has
                // an internal antenna. For example, an internal antenna gives true even with no
                // antenna MLFB selected.
                var status = WlanDistanceStructureHelper.GetAntennaCompleted(Core.Model, this._productService, pageName) || !AntennaIsExternal;
                return PropertiesStatusViewModel.GetStatusViewModel(status);
            }
        }

        /// <summary>
        /// When true, OnOptionChanged returns before the base handling and before any
        /// recomputation, so callers can batch option writes.
        /// </summary>
        public bool SuppressOptionChanged { get; set; }

        #endregion

        #region private Eigenschaften

        /// <summary>
        /// These services are resolved from the ServiceLocator once, while the instance is being
        /// constructed, before the constructor body runs.
        /// </summary>
        private ILocaleAppComponent LocaleAppComponent { get; } = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();

        private ILogger Logger { get; } = ServiceLocator.Current.GetInstance<ILogger>();

        private ISolutionGraph SolutionGraph { get; } = ServiceLocator.Current.GetInstance<ISolutionGraph>();

        #endregion

        #region private Methoden

        private void CreateCommands()
        {
            // The null check keeps a repeated call from replacing a command the view is already
            // bound to.
            if (this.ChangeAntennaCommand == null)
            {
                this.ChangeAntennaCommand = new DelegateCommand(this.OnChangeAntennaExecuted, this.OnChangeAntennaCanExecuted);
            }
        }

        /// <summary>
        /// Kreiert das Bild.
        /// </summary>
        /// <param name="mlfb">Die Anmlfb.</param>
        /// <returns>Gibt ein IGraphicPresenterArea zurück.</returns>
        private IGraphicPresenterArea CreateImage(string mlfb)
        {
            // kreiert Bild mit Anzahl Antennen
            int antennaAmount = 1;
            // If the option is empty, antennaAmount stays 1. If the value does not parse,
            // int.TryParse sets it to 0.
            if (this.AntennaAmountOption.HasValue)
            {
                int.TryParse(this.AntennaAmountOption.SelectedValue, out antennaAmount);
            }

            GraphicMetaInfos graphicMetaInfos = null;
            // Only the amounts 1, 2 and 3 have an image type. For example, "4", or an unparsable
            // value that became 0, leaves graphicMetaInfos null, and the method returns null.
            switch (antennaAmount)
            {
                case 1:
                    graphicMetaInfos = new GraphicMetaInfos(this.SolutionGraph, this._productService, this.Logger);
                    break;
                case 2:
                    graphicMetaInfos = new GraphicMetaInfos(this.SolutionGraph, this._productService, this.Logger, ImageTypes.WLANAcessPointAntenna2);
                    break;
                case 3:
                    graphicMetaInfos = new GraphicMetaInfos(this.SolutionGraph, this._productService, this.Logger, ImageTypes.WLANAcessPointAntenna3);
                    break;
            }

            // The method returns null both for an empty MLFB and for an unsupported amount, so
            // callers must accept a missing image.
            if (!string.IsNullOrEmpty(mlfb) && (graphicMetaInfos != null))
            {
                return GraphicPresenterFactory.GetGraphicPresenter(mlfb, graphicMetaInfos);
            }

            return null;
        }

        /// <summary>
        /// Füllt die Antennendaten aus.
        /// </summary>
        public void FillAntennaData()
        {
            // Called after the dialog has been opened; the name comes from the current
            // AntennaMlfbOption value.
            this.AntennaName = this.GetAntennaName();
        }

        /// <summary>
        /// Ruft den Antennen Namen ab.
        /// </summary>
        /// <returns>Gibt den Namen der Antenne.</returns>
        private string GetAntennaName()
        {
            // wenn Antenne intern [Text], sonst ausgewählte Antenne zurückgeben 
            if (!this.AntennaIsExternal)
            {
                // An internal antenna always shows the localized internal-antenna text, whatever
                // MLFB the option holds.
                return this.Core.TextAppComponent.GetText("WlanDistanceCalculator.Properties.InternalAntenna");
            }

            if (string.IsNullOrEmpty(this.AntennaMlfbOption.SelectedValue))
            {
                return this.Core.TextAppComponent.GetText("WlanDistanceCalculator.Properties.NoAntennaSelected");
            }

            // The article text is localized to the current culture of the locale component.
            return this._productService.GetArticleText(this.AntennaMlfbOption.SelectedValue, this.LocaleAppComponent.CurrentCulture);
        }

        /// <summary>
        /// Ruft die MLFB für den Teilnehmer ab.
        /// </summary>
        /// <returns>Gibt die Teilnehmer Mlfb.</returns>
        private string GetParticipantMlfb()
        {
            var deviceMlfb = string.Empty;

            // Both device options are read, but only the one matching the participant id is used.
            var devicePageOption1 = WlanDistanceStructureHelper.GetDeviceMlfbOption(this.Core.Model, "DevicePage1");
            var devicePageOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(this.Core.Model, "DevicePage2");

            // Participant "0" reads DevicePage1 and "1" reads DevicePage2. A missing value, or any
            // other id, returns an empty string.
            if (this._wlanParticipantId == "0" && devicePageOption1.HasValue)
            {
                deviceMlfb = devicePageOption1.Value;
            }
            else if (this._wlanParticipantId == "1" && devicePageOption2.HasValue)
            {
                deviceMlfb = devicePageOption2.Value;
            }

            return deviceMlfb;
        }

        /// <summary>
        /// Überprüft, ob die Kabellänge angewählt ist.
        /// </summary>
        /// <returns>Returns a Boolean value. true if cable is selected; otherwise false.</returns>
        private bool IsCableSelected()
        {
            // Any id other than "0" is treated as the second participant here.
            if (this._wlanParticipantId == "0")
            {
                return WlanDistanceStructureHelper.GetAntennaCompleted(this.Core.Model, this._productService, "AntennaPage1");
            }

            return WlanDistanceStructureHelper.GetAntennaCompleted(this.Core.Model, this._productService, "AntennaPage2");
        }

        /// <summary>
        /// Ruft ab, ob der Befehl ausgeführt werden kann [OnChangeAntennaCommandCanExecuted].
        /// </summary>
        /// <returns>Ob der Antenne wechsel verfügbar ist.</returns>
        private bool OnChangeAntennaCanExecuted()
        {
            // This keeps the change-antenna command disabled for devices with an internal antenna;
            // OnModelChanged and OnOptionChanged raise CanExecuteChanged so the binding re-queries
            // it.
            return this.AntennaIsExternal;
        }

        /// <summary>
        /// Startet den Antennen-Wechsel Dialog [OnChangeAntennaCommandExecute].
        /// </summary>
        private void OnChangeAntennaExecuted()
        {
            // The dialog's close handler writes the chosen MLFB and refreshes the name and image.
            // FillAntennaData refreshes the name again once the dialog call returns.
            this.OpenAntennaChangeDialog();
            this.FillAntennaData();
        }

        /// <summary>
        /// Attached in Refresh and detached in Reset. It recomputes the name and image, then
        /// notifies the computed properties and the command, because none of them notify on their
        /// own.
        /// </summary>
        private void OnModelChanged(object sender, ObjectChangedEventArgs objectChangedEventArgs)
        {
            this.AntennaName = this.GetAntennaName();
            this.SetArticleImage();

            // These three properties have no backing field, so bindings only update through these
            // explicit notifications.
            this.RaisePropertyChanged(() => this.AntennaIsExternal);
            this.RaisePropertyChanged(() => this.CableSelected);
            this.RaisePropertyChanged(() => this.PropertiesStatus);

            this.ChangeAntennaCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Handled this speziell für WLAN-Dixtar [OnOptionChanged].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Suppression also skips base.OnOptionChanged, so the base processing of the option
            // does not happen either.
            if (this.SuppressOptionChanged)
            {
                return;
            }

            // Base processing runs first, so the derived name, image and status below read the
            // updated option state.
            base.OnOptionChanged(sender, e);

            this.AntennaName = this.GetAntennaName();
            this.SetArticleImage();

            this.RaisePropertyChanged(() => this.AntennaIsExternal);
            this.RaisePropertyChanged(() => this.CableSelected);
            this.RaisePropertyChanged(() => this.PropertiesStatus);

            this.ChangeAntennaCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Daten des Antennen Dialogs werden abgeholt.
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">The Event Args.</param>
        private void OnSelectAccessoryViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // This constant equals the CloseSignal property name, so the case fires when the
                // dialog sets CloseSignal to true.
                case SelectWlanDistanceConfiguratorViewModel.CloseSignalChanged:
                    // A cancelled dialog leaves the current antenna selection unchanged; otherwise
                    // the chosen MLFB, possibly empty, is written to the option.
                    if (!this._selectWlanDistanceConfiguratorViewModel.IsCancel)
                    {
                        this.AntennaMlfbOption.SelectedValue = this._selectWlanDistanceConfiguratorViewModel.Mlfb;
                    }

                    // The handler is detached before disposal, so the disposed dialog can no
                    // longer call back, and the field is nulled for the next open.
                    this._selectWlanDistanceConfiguratorViewModel.PropertyChanged -= this.OnSelectAccessoryViewModelChanged;
                    this._selectWlanDistanceConfiguratorViewModel.Dispose();
                    this._selectWlanDistanceConfiguratorViewModel = null;

                    // Name and image are recomputed here because the option write above may not
                    // reach OnOptionChanged while SuppressOptionChanged is true.
                    this.AntennaName = this.GetAntennaName();
                    this.SetArticleImage();
                    break;
            }
        }

        /// <summary>
        /// Öffnet den Dialog zum Wechsel der Antennen.
        /// </summary>
        private void OpenAntennaChangeDialog()
        {
            // The participant's device MLFB is passed so the dialog can filter antennas for that
            // device; it may be an empty string.
            var mlfb = this.GetParticipantMlfb();
            this._selectWlanDistanceConfiguratorViewModel = new SelectWlanDistanceConfiguratorViewModel(SelectionModeArticleType.Antenna, Core, CompositionModel, mlfb, this._productService, this._radioLicences);

            // The handler is attached before SetCurrentObject and before showing the dialog, so a
            // close signal raised later is always observed.
            this._selectWlanDistanceConfiguratorViewModel.PropertyChanged += this.OnSelectAccessoryViewModelChanged;
            // Preselects the current antenna in the dialog tree; an empty value leaves nothing
            // selected.
            this._selectWlanDistanceConfiguratorViewModel.SetCurrentObject(this.AntennaMlfbOption.SelectedValue);
            ServiceLocator.Current.GetInstance<IDialogService>().ShowModalDialog<SelectWlanDistanceConfiguratorView>(this, this._selectWlanDistanceConfiguratorViewModel, DialogResizeModus.DisableDragging);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public override void Refresh()
        {
            // The base refresh runs before the model handler is attached.
            base.Refresh();

            // Handler wegen Bug UserSelection anmelden
            this.Core.Model.ObjectChanged -= this.OnModelChanged;
            // Unsubscribing first makes repeated Refresh calls leave exactly one subscription, so
            // OnModelChanged runs once per model change.
            this.Core.Model.ObjectChanged += this.OnModelChanged;
        }

        /// <summary>
        /// Setzt die Baugruppenauswahl zurück.
        /// </summary>
        public override void Reset()
        {
            // Detached first, so model events raised during the base reset do not recompute name
            // and image on a page being reset.
            this.Core.Model.ObjectChanged -= this.OnModelChanged;
            // The image is disposed before the reference is dropped. The same is done when the
            // image is replaced in SetArticleImage.
            this.ArticleImage?.Dispose();
            // Setting null raises PropertyChanged, so bound views drop the disposed presenter.
            this.ArticleImage = null;
            base.Reset();
        }

        /// <summary>
        /// Setzt das Artikelbild.
        /// </summary>
        private void SetArticleImage()
        {
            // The old image is kept aside so it can be disposed only after the property points to
            // the replacement.
            var previousImage = this.ArticleImage;
            if (!string.IsNullOrEmpty(this.AntennaMlfbOption.SelectedValue))
            {
                this.ArticleImage = this.CreateImage(this.AntennaMlfbOption.SelectedValue);
                // If CreateImage returned the same instance, disposing it would break the shown
                // image, so disposal happens only on a real replacement. A null result also
                // disposes the old image.
                if (!ReferenceEquals(previousImage, this.ArticleImage))
                {
                    previousImage?.Dispose();
                }

                return;
            }

            // With no antenna MLFB selected, the image is cleared first and then the old one is
            // disposed.
            this.ArticleImage = null;
            previousImage?.Dispose();
        }

        #endregion
    }
}
