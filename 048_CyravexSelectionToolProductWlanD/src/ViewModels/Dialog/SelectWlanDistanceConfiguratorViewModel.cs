/*
 * Serves as the modal dialog for picking either a participant device or an antenna from the
 * product catalog of the distance calculator. The constructor chooses localized texts by selection
 * mode, builds a filtered top-level tree of catalog items, and creates the details view model that
 * mirrors the current MLFB. SetCurrentObject preselects an MLFB by searching the tree depth-first
 * and expanding the path to it. Selecting an item updates Mlfb. Confirming or closing sets
 * CloseSignal, and the opener reacts to that property's change notification. IsCancel marks that
 * the close button was used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Dialogs;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Dialog
{
    /// <summary>
    /// Dialog view model whose result is read through Mlfb and IsCancel after CloseSignal becomes
    /// true.
    /// </summary>
    public class SelectWlanDistanceConfiguratorViewModel : PageViewModel
    {
        #region Konstanten

        /// <summary>
        /// Catalog key used both to look up the device family and to load its catalog items, and it
        /// is handed to every tree item.
        /// </summary>
        private const string DeviceTypeId = "IWLAN_DistanceCalculator";

        /// <summary>
        /// Must match the CloseSignal property name, because listeners compare the PropertyChanged
        /// name against this constant.
        /// </summary>
        public const string CloseSignalChanged = "CloseSignal";

        /// <summary>
        /// These catalog item ids are filtered out of the top-level tree depending on the selection
        /// mode; see CreateTreeItems.
        /// </summary>
        private const string Antennas = "Antennas";

        private const string Accessories = "Accessories_Folder";

        private const string AccessPoint = "WlanDistanceCalculator.Catalogue.AccessPoint";

        private const string ClientModules = "WlanDistanceCalculator.Catalogue.ClientModules";

        /// <summary>
        /// These text keys come in pairs, one for the participant mode and one for the antenna
        /// mode. SetDialogPropertys picks one of each pair and replaces it with its localized text.
        /// </summary>
        private const string ParticipantArticleDescriptionText = "WlanDistanceCalculator.SelectDeviceDialog.Device";

        private const string AntennaArticleDescriptionText = "WlanDistanceCalculator.SelectDeviceDialog.Antenna";

        private const string ParticipantAddButtonText = "WlanDistanceCalculator.SelectDeviceDialog.AddDevice";

        private const string AntennaAddButtonText = "WlanDistanceCalculator.SelectDeviceDialog.AddAntenna";

        private const string ParticipantDialogHeaderText = "WlanDistanceCalculator.Properties.ChooseDevice";

        private const string AntennaDialogHeaderText = "WlanDistanceCalculator.Properties.ChooseAntenna";

        #endregion

        #region private Felder
        private readonly IUserSelectionConfiguratorCore _core;

        /// <summary>
        /// Device MLFB of the participant the dialog is opened for; it is passed to each tree item
        /// and may be null or empty.
        /// </summary>
        private readonly string _participantMlfb;

        private readonly IProductService _productService;

        private readonly Dictionary<string, List<RadioLicenceObject>> _radioLicences;

        private readonly SelectionModeArticleType _selectionMode;

        private ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> _articles;

        /// <summary>
        /// Set to true by both the close and the confirm paths; the setter raises a notification
        /// only on the first change to true.
        /// </summary>
        private bool _closeSignal;

        /// <summary>
        /// Becomes true only through ButtonCloseCommand; the confirm paths leave it false.
        /// </summary>
        private bool _isCancel;

        private ILocaleAppComponent _localeAppComponent;

        /// <summary>
        /// Currently chosen article number; it is mirrored into the details view model and gates
        /// CreateDeviceCommand.
        /// </summary>
        private string _mlfb;

        private ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> _objects;

        private SelectWlanDistanceConfiguratorDetailsViewModel _selectWlanDistanceCalculatorDetailsViewModel;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SelectWlanDistanceConfiguratorViewModel"/> Klasse.
        /// </summary>
        /// <param name="selectionMode">Der SelektionsModus.</param>
        /// <param name="core">Die <see cref="IUserSelectionConfiguratorCore"/></param>
        /// <param name="pageModel">Das Seitenmodel für diese ViewModel.</param>
        /// <param name="participantMlfb">Die Teilnehmer MLFB oder null, wenn der keine ausgewählt wurde.</param>
        /// <param name="productService">Der Produktservice.</param>
        /// <param name="radioLicences">Die gefilterten Funklizenzen</param>
        public SelectWlanDistanceConfiguratorViewModel(SelectionModeArticleType selectionMode, IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, string participantMlfb, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences)
            : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            _selectionMode = selectionMode;
            _core = core;
            _participantMlfb = participantMlfb;
            _productService = productService;
            _radioLicences = radioLicences;
            // Texts are resolved first because the details view model below is constructed with
            // the localized ArticleDescriptionText.
            SetDialogPropertys();
            CreateCommands();
            // The tree is built before the details view model exists, which works because
            // CreateTreeItems never sets Mlfb.
            CreateTreeItems();
            // Created inside the constructor, so the Mlfb setter always finds a details view model
            // when callers such as SetCurrentObject run.
            SelectWlanDistanceCalculatorDetailsViewModel = new SelectWlanDistanceConfiguratorDetailsViewModel(ArticleDescriptionText, _productService);
        }

        #endregion

        #region öffentliche Eigenschaften


        /// <summary>
        /// Ruft den Text für den Artikel Hinzufügen Butten ab.
        /// </summary>
        public string AddArticleButtonText { get; set; }

        /// <summary>
        /// Ruft den Text für Beschreibung des Artikels ab.
        /// </summary>
        public string ArticleDescriptionText { get; set; }

        /// <summary>
        /// Ruft die Liste mit den Artikeln ab.
        /// </summary>
        public ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> Articles
        {
            get
            {
                // The collection is created lazily on first read, so bindings never see null.
                return _articles ?? (_articles = new ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel>());
            }
        }

        /// <summary>
        /// Holt den ButtonCloseCommand.
        /// </summary>
        public DelegateCommand ButtonCloseCommand { get; private set; }

        /// <summary>
        /// Ruft den CloseSignal ab oder legt diesen fest.
        /// </summary>
        public bool CloseSignal
        {
            get
            {
                return this._closeSignal;
            }

            set
            {
                // No notification is raised when the value is unchanged, so setting it to true a
                // second time does not signal the opener again.
                if (this._closeSignal == value)
                {
                    return;
                }

                this._closeSignal = value;
                this.RaisePropertyChanged(() => this.CloseSignal);
            }
        }

        /// <summary>
        /// Holt den CreateDeviceCommand.
        /// </summary>
        public DelegateCommand CreateDeviceCommand { get; private set; }

        /// <summary>
        /// Holt den CreateDeviceTypeCommand.
        /// </summary>
        public DelegateCommand<SelectWlanDistanceConfiguratorTreeItemViewModel> CreateDeviceTypeCommand { get; private set; }

        /// <summary>
        /// Ruft den Text für den Dialogtitel ab.
        /// </summary>
        public string DialogHeaderText { get; set; }

        /// <summary>
        /// Ruft das Flag ab, welches angibt, ob der Dialog abgebrochen wurde.
        /// </summary>
        public bool IsCancel
        {
            get
            {
                return this._isCancel;
            }
        }

        /// <summary>
        /// Holt den LocaleAppComponent.
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent
        {
            get
            {
                // The locale service is resolved lazily on first access and then cached.
                return this._localeAppComponent ?? (this._localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());
            }
        }

        /// <summary>
        /// Ruft die Mlfb ab oder legt diese fest.
        /// </summary>
        public string Mlfb
        {
            get
            {
                return this._mlfb;
            }

            set
            {
                // An unchanged value skips the mirror, the command update and the notification.
                if (this._mlfb == value)
                {
                    return;
                }

                this._mlfb = value;
                // The details view model is kept in sync so it can show data for the chosen
                // article.
                SelectWlanDistanceCalculatorDetailsViewModel.Mlfb = value;
                // Enables or disables the confirm command, which requires a non-empty MLFB.
                this.CreateDeviceCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.Mlfb);
            }
        }

        /// <summary>
        /// Ruft die Liste mit den Zubehör-Objkten ab.
        /// </summary>
        public ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> Objects
        {
            get
            {
                // Lazily created as well; ResetDevicesList reads it first during construction,
                // which creates it.
                return _objects ?? (_objects = new ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel>());
            }
        }

        /// <summary>
        /// Holt den SelectDeviceTypeCommand.
        /// </summary>
        public DelegateCommand<SelectWlanDistanceConfiguratorTreeItemViewModel> SelectDeviceTypeCommand { get; private set; }

        /// <summary>
        /// Ruft die SelectWlanDistanceCalculatorDetailsViewModel-Instanz ab oder legt diese fest.
        /// </summary>
        public SelectWlanDistanceConfiguratorDetailsViewModel SelectWlanDistanceCalculatorDetailsViewModel
        {
            get
            {
                return this._selectWlanDistanceCalculatorDetailsViewModel;
            }

            set
            {
                // A reference check only; the setter raises no PropertyChanged, so views bind to
                // the instance assigned in the constructor.
                if (ReferenceEquals(this._selectWlanDistanceCalculatorDetailsViewModel, value))
                {
                    return;
                }

                this._selectWlanDistanceCalculatorDetailsViewModel = value;
            }
        }

        #endregion

        #region private Methoden
        private void CreateCommands()
        {
            this.CreateDeviceTypeCommand = new DelegateCommand<SelectWlanDistanceConfiguratorTreeItemViewModel>(this.OnCreateDeviceTypeCommandExecute);
            this.SelectDeviceTypeCommand = new DelegateCommand<SelectWlanDistanceConfiguratorTreeItemViewModel>(this.OnSelectDeviceTypeCommandExecute);
            // The close command is always enabled; the confirm command depends on Mlfb.
            this.ButtonCloseCommand = new DelegateCommand(this.OnButtonCloseCommandExecute, this.OnButtonCloseCommandCanExecute);
            this.CreateDeviceCommand = new DelegateCommand(this.OnCreateDeviceCommandExecute, this.OnCreateDeviceCommandCanExecute);
        }

        private void CreateTreeItems()
        {
            // Existing items are reset before the list is cleared, so the tree can be rebuilt on
            // an existing instance.
            this.ResetDevicesList();

            var deviceFamily = _productService.GetDeviceFamily(DeviceTypeId);

            // If the family is unknown, the dialog shows an empty tree and nothing can be
            // preselected.
            if (null == deviceFamily)
            {
                return;
            }

            // This synthetic root is built from the family name, has an empty second argument and
            // position "0", and serves only as the parent for the catalog query.
            var rootFolder = new CatalogItem(
                deviceFamily.Name,
                string.Empty)
            {
                Position = "0"
            };

            // The result is materialised once, so the catalog query is not re-run while the loop
            // adds items.
            var catalogItems = _productService.GetCatalog(DeviceTypeId, rootFolder).ToList();

            foreach (var catalogItem in catalogItems)
            {
                // Antennen Rausfiltern (werden andersweitig geloggt)
                if (_selectionMode == SelectionModeArticleType.Participant && (catalogItem.Id == Antennas || catalogItem.Id == Accessories))
                {
                    // Participant mode hides the antenna and accessory folders, so only devices
                    // remain.
                    continue;
                }

                // Teilnehemr aus der Antennen Liste filtern
                if (_selectionMode == SelectionModeArticleType.Antenna && (catalogItem.Id == AccessPoint || catalogItem.Id == ClientModules || catalogItem.Id == Accessories))
                {
                    // Antenna mode hides the access point, client module and accessory folders.
                    // For example, a catalog with AccessPoint, ClientModules, Antennas and
                    // Accessories_Folder leaves only Antennas.
                    continue;
                }

                this.Objects.Add(
                    new SelectWlanDistanceConfiguratorTreeItemViewModel(
                        catalogItem,
                        DeviceTypeId,
                        _selectionMode,
                        _participantMlfb,
                        _core.Model,
                        _productService,
                        _radioLicences));
            }

            if (this.Objects.Any())
            {
                // Only the first remaining top-level folder starts expanded.
                this.Objects.First().IsExpanded = true;
            }
        }

        /// <summary>
        /// Digs for and select last article.
        /// </summary>
        /// <param name="selectWlanDistanceCalculatorTreeItemViewModel">The SelectWlanDistanceCalculatorTreeItemViewModel.</param>
        /// <param name="mlfb">The Mlfb.</param>
        /// <returns>
        /// Returns a Boolean value. True if the specified Mlfb has been selected; otherwise, false.
        /// </returns>
        private static bool DigForAndSelectLastArticle(SelectWlanDistanceConfiguratorTreeItemViewModel selectWlanDistanceCalculatorTreeItemViewModel, string mlfb)
        {

            // Depth-first search: folders are searched recursively and articles are compared by
            // their CurrentIdentifiable against the MLFB, stopping at the first match.
            foreach (var childSelectWlanDistanceCalculatorTreeItemViewModel in selectWlanDistanceCalculatorTreeItemViewModel.Articles)
            {
                if (!childSelectWlanDistanceCalculatorTreeItemViewModel.IsArticle)
                {
                    if (!DigForAndSelectLastArticle(childSelectWlanDistanceCalculatorTreeItemViewModel, mlfb))
                    {
                        continue;
                    }

                    // On a hit deeper down, each level expands the matching child and itself while
                    // the recursion unwinds, so the whole path to the article becomes visible.
                    childSelectWlanDistanceCalculatorTreeItemViewModel.IsExpanded = true;
                    selectWlanDistanceCalculatorTreeItemViewModel.IsExpanded = true;
                    return true;
                }

                if (!childSelectWlanDistanceCalculatorTreeItemViewModel.IsArticle || childSelectWlanDistanceCalculatorTreeItemViewModel.CurrentIdentifiable != mlfb)
                {
                    continue;
                }

                // The matching article is marked selected and records the MLFB as its selected
                // article.
                childSelectWlanDistanceCalculatorTreeItemViewModel.IsSelected = true;
                childSelectWlanDistanceCalculatorTreeItemViewModel.SelectedArticleMlfb = mlfb;
                return true;
            }

            // Returns false when neither this node nor any descendant holds the MLFB, letting the
            // caller try the next folder.
            return false;
        }

        private bool OnButtonCloseCommandCanExecute()
        {
            return true;
        }

        private void OnButtonCloseCommandExecute()
        {
            // The cancel flag is set before CloseSignal, so a listener reacting to the close
            // notification already sees IsCancel as true.
            this._isCancel = true;
            this.CloseSignal = true;
        }

        private bool OnCreateDeviceCommandCanExecute()
        {
            // An empty or null MLFB keeps the confirm command disabled.
            return !string.IsNullOrEmpty(this.Mlfb);
        }

        private void OnCreateDeviceCommandExecute()
        {
            // Confirms the current Mlfb; IsCancel stays false, so the opener takes the value.
            this.CloseSignal = true;
        }

        private void OnCreateDeviceTypeCommandExecute(SelectWlanDistanceConfiguratorTreeItemViewModel treeItemViewModel)
        {
            if (treeItemViewModel == null)
            {
                return;
            }

            // Only null is rejected here. A valid item sets Mlfb and closes the dialog in one
            // step.
            if (treeItemViewModel.SelectedArticleMlfb == null)
            {
                return;
            }

            this.Mlfb = treeItemViewModel.SelectedArticleMlfb;
            this.CloseSignal = true;
        }

        private void OnSelectDeviceTypeCommandExecute(SelectWlanDistanceConfiguratorTreeItemViewModel treeItemViewModel)
        {

            // Items without a chosen article MLFB leave the current selection untouched.
            if (string.IsNullOrEmpty(treeItemViewModel.SelectedArticleMlfb))
            {
                return;
            }

            this.Mlfb = treeItemViewModel.SelectedArticleMlfb;
        }

        private void ResetDevicesList()
        {
            // Reset is called on each old item before it is dropped from the collection.
            foreach (var deviceType in this.Objects)
            {
                deviceType.Reset();
            }

            this.Objects.Clear();
        }

        private void SetDialogPropertys()
        {
            // Any mode other than Antenna uses the participant texts.
            this.AddArticleButtonText = this._selectionMode == SelectionModeArticleType.Antenna ? AntennaAddButtonText : ParticipantAddButtonText;
            this.ArticleDescriptionText = this._selectionMode == SelectionModeArticleType.Antenna ? AntennaArticleDescriptionText : ParticipantArticleDescriptionText;
            this.DialogHeaderText = this._selectionMode == SelectionModeArticleType.Antenna ? AntennaDialogHeaderText : ParticipantDialogHeaderText;

            // The keys chosen above are replaced in place by their localized texts.
            this.AddArticleButtonText = this._core.TextAppComponent.GetText(this.AddArticleButtonText);
            this.ArticleDescriptionText = this._core.TextAppComponent.GetText(this.ArticleDescriptionText);
            this.DialogHeaderText = this._core.TextAppComponent.GetText(this.DialogHeaderText);
        }

        #endregion

        #region öffentliche Methoden

        /// <summary>
        /// Setzt die gewählteten Auswahlbox Eigenschaften.
        /// </summary>
        /// <param name="mlfb">Die Mlfb.</param>
        public void SetCurrentObject(string mlfb)
        {
            // Set even when empty, so opening with no current antenna clears Mlfb and disables the
            // confirm command.
            this.Mlfb = mlfb;

            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            // Durch alle Baugruppen iterieren
            foreach (var deviceType in this.Objects)
            {
                // Top-level device types are searched in order, and the search stops at the first
                // one that contains the MLFB.
                if (DigForAndSelectLastArticle(deviceType, mlfb))
                {
                    break;
                }
            }
        }

        #endregion
    }
}
