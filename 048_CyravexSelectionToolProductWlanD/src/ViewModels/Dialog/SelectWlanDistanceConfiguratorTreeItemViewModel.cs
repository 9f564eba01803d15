/*
 * Builds one node of a selectable catalog tree and, through its constructors, the whole subtree
 * below it. Each node reads its child catalog entries from the product service, filters them
 * against options read from the graph model and creates a child view model for each entry that
 * passes, and that child repeats the same work for its own children. Article nodes get the
 * creating node as parent and are selectable; catalog nodes get no parent and are not. Selection
 * pushes ids into CurrentDeviceTypeId and SelectedArticleMlfb, and Reset tears the built subtree
 * down again. The product service, model, participant order number, selection mode and radio
 * licence dictionary are handed unchanged from each node to its children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cyravex.Base.Locale;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Dialog
{
    /// <summary>
    /// ViewModel für das Baumelement vom SelectWlanDistanceConfigurator; 
    /// </summary>
    public class SelectWlanDistanceConfiguratorTreeItemViewModel
        : ViewModelBase
    {
        /// <summary>
        /// The same graph instance is shared by the whole tree and is read only while a node builds
        /// its children in its constructor, so options changed in it later do not alter an existing
        /// tree.
        /// </summary>
        private readonly IGraph _model;
        private readonly string _participantMlfb;
        private readonly IProductService _productService;
        /// <summary>
        /// Passed by reference to every child node and used only as input to the licence and
        /// country-group filters.
        /// </summary>
        private readonly Dictionary<string, List<RadioLicenceObject>> _radioLicences;
        /// <summary>
        /// Chooses the filter chain and inclusion rule in DefineSubCatalogItems: Device mode
        /// filters by country and access-point country group, Antenna mode by antenna licence and
        /// usable frequency band.
        /// </summary>
        private readonly SelectionModeArticleType _selectionMode;

        private ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> _articles;
        private string _currentIdentifiable;
        private bool _isArticle;
        private bool _isDeviceType;
        private bool _isExpanded;
        private bool _isSelectable;
        private bool _isSelected;
        private ILocaleAppComponent _localeAppComponent;
        /// <summary>
        /// Set only by the article constructor; it stays null for catalog nodes and becomes null
        /// after Reset, and IsSelected uses it to tell the two kinds of node apart.
        /// </summary>
        private SelectWlanDistanceConfiguratorTreeItemViewModel _parentViewModel;

        /// <summary>
        /// Standard-Konstruktor aufgerufen von einem Artikel;
        /// </summary>
        /// <param name="catalogItem">Das Element aus dem Katalog</param>
        /// <param name="deviceTypeId">Der aktuelle Empfänger</param>
        /// <param name="selectWlanDistanceCalculatorTreeItemViewModel">Parent-Object</param>
        /// <param name="selectionMode">Artikelart</param>
        /// <param name="mlfb">Die Bestellnummer des Teilnehmer</param>
        /// <param name="model">Das Model um die eingetragenen Werte zu bekommen</param>
        /// <param name="productService">Das aktuelle ProductService</param>
        /// <param name="radioLicences">Liste der aktuellen Radioliszenzen</param>
        public SelectWlanDistanceConfiguratorTreeItemViewModel(CatalogItem catalogItem, string deviceTypeId, SelectWlanDistanceConfiguratorTreeItemViewModel selectWlanDistanceCalculatorTreeItemViewModel, SelectionModeArticleType selectionMode, string mlfb, IGraph model, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            // All fields must be assigned before CheckSelectableState, because it builds the child
            // nodes at once and they are created from these fields.
            _selectionMode = selectionMode;
            _participantMlfb = mlfb;
            _model = model;
            _productService = productService;
            _radioLicences = radioLicences;
            _parentViewModel = selectWlanDistanceCalculatorTreeItemViewModel;
            CheckSelectableState(catalogItem, deviceTypeId);

            IsArticle = true;
            IsSelectable = true; //Artikel ist selectable
        }

        /// <summary>
        /// Standard-Konstruktor aufgerufen von einem Catalog;
        /// </summary>
        /// <param name="catalogItem">Das Element aus dem Katalog</param>
        /// <param name="deviceTypeId">Der aktuelle Empfänger</param>
        /// <param name="selectionMode">Artikelart</param>
        /// <param name="mlfb">Die Bestellnummer des Teilnehmer</param>
        /// <param name="model">Das Model um die eingetragenen Werte zu bekommen</param>
        /// <param name="productService">Das aktuelle ProductService</param>
        /// <param name="radioLicences">Liste der aktuellen Radioliszenzen</param>
        public SelectWlanDistanceConfiguratorTreeItemViewModel(CatalogItem catalogItem, string deviceTypeId, SelectionModeArticleType selectionMode, string mlfb, IGraph model, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences)
        {
            // Same order as in the article constructor: the fields feed the child construction
            // that CheckSelectableState starts.
            _selectionMode = selectionMode;
            _participantMlfb = mlfb;
            _model = model;
            _productService = productService;
            _radioLicences = radioLicences;
            CheckSelectableState(catalogItem, deviceTypeId);

            IsArticle = false;
            IsSelectable = false; //catalog is not selectable
        }

        #region Child Articles

        /// <summary>
        /// Har eine Liste der weiteren Objekte, Artikel oder auch Kataloginhalte;
        /// </summary>
        public ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel> Articles {  get { return _articles ?? (_articles = new ObservableCollection<SelectWlanDistanceConfiguratorTreeItemViewModel>()); } }

        /// <summary>
        /// Der aktuelle Id des Gerätetypes;
        /// </summary>
        public string CurrentDeviceTypeId { get; set; }

        /// <summary>
        /// Die Id des aktuellen Catalogs;
        /// </summary>
        public string CurrentIdentifiable
        {
            get { return _currentIdentifiable; }
            set
            {
                // Stored and announced even when the value is unchanged, unlike IsSelected, which
                // ignores repeated values.
                _currentIdentifiable = value;
                RaisePropertyChanged(() => CurrentIdentifiable);
            }
        }

        /// <summary>
        /// Zeigt an, ob dieses Objekt ein Artikel ist oder weitere Elemente enthält;
        /// </summary>
        public bool HasArticles { get { return (!IsArticle && Articles.Any()) || IsArticle; } }

        /// <summary>
        /// Die zum Anzeigen notwendige Identifiable description; 
        /// </summary>
        public string IdentifiableName
        {
            get
            {
                // Looks up the display text for the node's catalog or article id in the culture
                // that is current at the time of reading, not at construction.
                var name = _productService.GetIdText(CurrentIdentifiable, LocaleAppComponent.CurrentCulture, false);
                return name;
            }
        }

        /// <summary>
        /// Flagge ob das Tree-Item ein Artikel ist;
        /// </summary>
        public bool IsArticle
        {
            get { return _isArticle; }
            set
            {
                _isArticle = value;
                RaisePropertyChanged(() => IsArticle);
            }
        }

        /// <summary>
        /// Flagge ob das Tree-Item ein Gerätetype ist;
        /// </summary>
        public bool IsDeviceType
        {
            get { return _isDeviceType; }
            set
            {
                _isDeviceType = value;
                RaisePropertyChanged(() => IsDeviceType);
            }
        }
        /// <summary>
        /// Der ausgeklappte Status;
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// Abgefragt auf aktive/inaktive Komponenten; Nicht alle Elemente sind selectable;
        /// </summary>
        public bool IsSelectable
        {
            get { return _isSelectable;}
            set
            {
                _isSelectable = value;
                RaisePropertyChanged(() => IsSelectable);
            }
        }

        /// <summary>
        /// Der Selektierte Status;
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Repeated values and nodes that are not selectable are ignored, so setting
                // IsSelected on a node built by the catalog constructor does nothing and raises no
                // notification.
                if (_isSelected == value) { return; }

                if (!IsSelectable)
                {
                    return;
                }
                _isSelected = value;

                // A node without parent treats its own id as the device type and clears the
                // article order number; this is reached only if IsSelectable was set to true from
                // outside, since such nodes start unselectable.
                if (_isSelected && _parentViewModel == null)
                {
                    SelectedArticleMlfb = string.Empty;
                    CurrentDeviceTypeId = CurrentIdentifiable;
                }
                else if (_isSelected && _parentViewModel != null)
                {
                    // An article node takes the device type from its parent's id and reports its
                    // own id as the selected order number.
                    CurrentDeviceTypeId = _parentViewModel.CurrentIdentifiable;
                    SelectedArticleMlfb = CurrentIdentifiable;
                }

                // Deselecting only stores the flag; CurrentDeviceTypeId and SelectedArticleMlfb
                // keep their last values.
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public ILocaleAppComponent LocaleAppComponent
        {
            get
            {
                // Resolved from the service locator on first access and cached in the field for
                // later reads.
                return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());
            }
        }

        /// <summary>
        /// Die Id des übergeordneten Catalogs/Baumelements;
        /// </summary>
        public string ParentIdentifiable { get { return _parentViewModel.CurrentIdentifiable; } }

        /// <summary>
        /// Das selektierte Element aus der Artikelliste;
        /// </summary>
        public string SelectedArticleMlfb { get; set; }
        #endregion Child Articles

        #region Hilfsmethoden

        /// <summary>
        /// Übernimmt die Id des aktuellen Elements und ermittelt dessen Unterelemente;
        /// </summary>
        /// <param name="catalogItem">Das Element aus dem Katalog</param>
        /// <param name="deviceTypeId">Der aktuelle Empfänger</param>
        private void CheckSelectableState(CatalogItem catalogItem, string deviceTypeId)
        {
            // The catalog item's id becomes the node's identifier; the node keeps no reference to
            // the catalog item itself.
            CurrentIdentifiable = catalogItem.Id;
            DefineSubCatalogItems(catalogItem, deviceTypeId);
        }

        /// <summary>
        /// Ermittelt den Inhalt des Gerätetyps und erstellt die ViewModels dafür;
        /// </summary>
        /// <param name="parentCatalogItem">Das Element aus dem Katalog</param>
        /// <param name="deviceTypeId">Der aktuelle Empfänger</param>
        private void DefineSubCatalogItems(CatalogItem parentCatalogItem, string deviceTypeId)
        {
            if (null == parentCatalogItem) { throw new ArgumentNullException("parentCatalogItem"); }

            // Entries without an order number are sub-catalogs; they pass both filter passes below
            // untouched.
            var items = _productService.GetCatalog(deviceTypeId, parentCatalogItem).ToList();
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(_model);
            var countryIsoOption = WlanDistanceStructureHelper.GetCountryIsoOption(_model);
            // The device order numbers entered on the two device pages; only those that hold a
            // value are collected into participantList.
            var deviceMlfbOption = WlanDistanceStructureHelper.GetDeviceMlfbOption(_model, "DevicePage1");
            var deviceMlfbOption2 = WlanDistanceStructureHelper.GetDeviceMlfbOption(_model, "DevicePage2");
            var profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(_model);
            // True only when the profinet option has a value and that value equals the IP text id;
            // it is passed to the profinet check for every device article.
            var isIpProtocol = profiNetOption.HasValue && profiNetOption.ValueIsEqualTo(ProfinetPair.ProfinetIPcf.TextId);
            var participantList = new List<string>();
            if (deviceMlfbOption.HasValue)
            {
                participantList.Add(deviceMlfbOption.Value);
            }
            if (deviceMlfbOption2.HasValue)
            {
                participantList.Add(deviceMlfbOption2.Value);
            }
            // The flag is the negation of HaveAClient: true when none of the collected devices is
            // a client, which includes the case where neither page holds a value.
            var haveAClient = !HaveAClient(participantList);

            // When a page device is a client, the flag becomes true only if the participant order
            // number is set and is not an access point. Example: the pages hold one access point
            // and one client, HaveAClient returns true and the flag starts false; a client
            // participant turns it true, an access-point participant leaves it false.
            if (!haveAClient)
            {
                haveAClient = !string.IsNullOrEmpty(_participantMlfb) && !IsAccessPoint(_participantMlfb);
            }

            var filteredList = new List<string>();
            // First pass: each order number is tested alone; Device mode keeps what
            // FilterByCountry accepts for the country option, other modes what
            // FilterByAntennaLicence accepts for the participant and the country ISO option.
            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item.Mlfb))
                {
                    if (_selectionMode == SelectionModeArticleType.Device)
                    {
                        filteredList.AddRange(IwlanFilterHelper.FilterByCountry(new List<string> { item.Mlfb }, countryOption.Value));
                    }
                    else
                    {
                        filteredList.AddRange(IwlanFilterHelper.FilterByAntennaLicence(_productService, _participantMlfb, countryIsoOption.Value, new List<string> { item.Mlfb }, _radioLicences).ToList());
                    }
                }
            }

            // Items without an order number are always kept; the others stay only when the pass
            // returned their order number.
            items = items.Where(item => string.IsNullOrEmpty(item.Mlfb) || filteredList.Contains(item.Mlfb)).ToList();

            // Emptied so the second pass collects its own results from the already reduced items.
            filteredList.Clear();

            // Second pass: Device mode now checks the access-point country group with the ISO
            // option and radio licences, other modes repeat the antenna licence check.
            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item.Mlfb))
                {
                    if (_selectionMode == SelectionModeArticleType.Device)
                    {
                        filteredList.AddRange(IwlanFilterHelper.FilterByApCountryGroup(_productService, new List<string> { item.Mlfb }, countryIsoOption.Value, _radioLicences));
                    }
                    else
                    {
                        filteredList.AddRange(IwlanFilterHelper.FilterByAntennaLicence(_productService, _participantMlfb, countryIsoOption.Value, new List<string> { item.Mlfb }, _radioLicences).ToList());
                    }
                }
            }

            items = items.Where(item => string.IsNullOrEmpty(item.Mlfb) || filteredList.Contains(item.Mlfb)).ToList();

            // Articles get this node as parent; sub-catalogs get the parentless constructor and
            // are left out only in Device mode when the client flag is false and this node is the
            // client-modules catalog. Each child builds its own subtree in its constructor, so the
            // whole tree below is filled recursively from here.
            foreach (var item in items)
            {
                // Only Device and Antenna modes add articles; an article in any other mode is
                // skipped.
                if (item.IsArticle)
                {
                    if (_selectionMode == SelectionModeArticleType.Device)
                    {
                        // An article is kept when it is an access point or the client flag is
                        // true, and additionally the profinet check accepts it for the current IP
                        // protocol flag.
                        if ((IsAccessPoint(item.Mlfb) || haveAClient) &&
                            WlanDistanceConfigurationHelper.CheckProfinetAllowsParticipant(_productService, item.Mlfb, isIpProtocol))
                        {
                            Articles.Add(new SelectWlanDistanceConfiguratorTreeItemViewModel(item, deviceTypeId, this, _selectionMode, _participantMlfb, _model, _productService, _radioLicences));
                        }
                    }
                    else if (_selectionMode == SelectionModeArticleType.Antenna)
                    {

                        // Only a frequency above 5000 selects the 5 GHz property, so 5000 itself
                        // falls to the 2 GHz one; for example 5180 reads AntennaUserableFor5GHz
                        // and 2437 reads AntennaUserableFor2GHz. The frequency is read again for
                        // every antenna article.
                        var propertyName = WlanDistanceConfigurationHelper.GetFrequency(_model,_productService) > 5000
                                               ? "AntennaUserableFor5GHz"
                                               : "AntennaUserableFor2GHz";
                        
                        // The antenna is added only when the chosen property reads as true for its
                        // order number.
                        var antennaUserable = _productService.GetPropertyValueById(item.Mlfb, propertyName).AsBool();

                        if (antennaUserable)
                        {
                            Articles.Add(new SelectWlanDistanceConfiguratorTreeItemViewModel(item, deviceTypeId, this, _selectionMode, _participantMlfb, _model, _productService, _radioLicences));
                        }
                    }
                }
                else if (_selectionMode != SelectionModeArticleType.Device || haveAClient || parentCatalogItem.Id != "WlanDistanceCalculator.Catalogue.ClientModules")
                {
                    //Clients nur anzeigen, wenn ein Client gesetzt wurde
                    Articles.Add(new SelectWlanDistanceConfiguratorTreeItemViewModel(item, deviceTypeId, _selectionMode, _participantMlfb, _model, _productService, _radioLicences));
                }
            }
        }

        /// <summary>
        /// Returns true when at least one participant is not an access point and false for an empty
        /// list; the loop does not stop at a match, so every participant is looked up.
        /// </summary>
        private bool HaveAClient(IEnumerable<string> participants)
        {
            var haveAClient = false;

            foreach (var participant in participants)
            {
                if (!IsAccessPoint(participant))
                {
                    haveAClient = true;
                }
            }

            return haveAClient;
        }

        private bool IsAccessPoint(string mlfb)
        {
            // The three article groups are checked in this order and the first match returns true;
            // an order number in none of them counts as a client.
            if (_productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W760"))
            {
                return true;
            }

            if (_productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W770"))
            {
                return true;
            }

            if (_productService.IsMemberOfArticleGroup(mlfb, "SCALANCE_W780"))
            {
                return true;
            }

            return false;
        }

        #endregion Hilfsmethoden

        #region ViewModelbase Overrides

        /// <summary>
        /// Die Werte zurücksetzen; 
        /// </summary>
        public override void Reset()
        {
            // Children are reset first, so every node in the subtree clears its own children
            // before this list is emptied.
            foreach (var item in Articles)
            {
                item.Reset();
            }
            Articles.Clear();
            // After this, ParentIdentifiable has no parent to read from and IsSelected treats the
            // node as parentless.
            _parentViewModel = null;
        }

        #endregion ViewModelbase Overrides

        /// <summary>
        /// Setzt den aktuell geklickten Baumzweig auf selektiert;
        /// </summary>
        /// <param name="selectionState">gesetzt (true) oder nicht (false)</param>
        public void SetSelectionState(bool selectionState)
        {
            // A node with children passes the state to its first child instead of itself; that
            // child's IsSelected still ignores the call when it is a catalog node that is not
            // selectable. A node without children sets its own state.
            if (Articles.Any())
            {
                Articles.First().IsSelected = selectionState;
            }
            else { IsSelected = selectionState; }
        }
    }
}
