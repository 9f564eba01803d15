/*
 * Builds the information panel for the catalog items currently selected in the configurator. Each
 * selection change converts the selected article numbers on a background task into
 * InformationValueObject entries carrying article text, accessory flags, certificate need,
 * accessories read from the selected slots, images and prices that are filled in later. The
 * entries are then published on the core's scheduler, after the previous entries are disposed.
 * Accessory selection updates from the accessory type service are applied at once, or queued while
 * a refresh runs and replayed after publishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Base.Tasks;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Globalization;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using NlogHelper = Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ServiceHelper;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
    public class InformationViewModel : MdcBaseViewModel
    {
        #region private readonly fields

        /// <summary>
        /// Device type names whose articles get NeedCertificate set. It joins the controller and IO
        /// system types and is matched by name in NeedArticleCertificate.
        /// </summary>
        private static readonly IEnumerable<string> DeviceTypesWithCertificate =
            DeviceTypes.Controller.All.Concat(DeviceTypes.IoSystems.All);

        #endregion

        #region private fields

        private const string ExistingAccessories =
            "Das Zubehör kann aus den ausgewählten Steckplätzen nicht ermittelt werden!! Bei der Informationsanzeige (rechts) wird bei einer Auswahl eines Katalogelementes die ausgewählten Steckplatze auf ihren Inhalt geprüft. Kann die Bestellnummer des Katalogelmentes in einem der Slots gefunden werden, wird das entsprechende Zubehör des Slots angezeigt.Nun wurde aber in mehr als einem Slot die Bestellnummer des Katalogelemntes gefunden werden. Dabei ist das Zubehör in den entsprechenden Steckplätzen nicht gleich.Dieser Fall muss noch spezifiziert werden!!";

        /// <summary>
        /// Supplies the selected slots, the selected catalog items, the current device, the
        /// accessory selections and the UI scheduler. Dispose sets it to null, and several handlers
        /// return early once it is null.
        /// </summary>
        private ConfiguratorCore _core;
        private IEnumerable<InformationValueObject> _informationObjects;
        private bool _refreshRunning;

        /// <summary>
        /// Accessory refreshes that arrived while RefreshRunning was true. The continuation in
        /// DefineInformationObjectsAsync invokes them on the core's scheduler once the new entries
        /// are published. Dispose sets it to null.
        /// </summary>
        private IList<Action> _reloadAccessories = new List<Action>();
        #endregion

        #region constructors

        /// <summary>
        /// The core must be assigned before RegistEvents runs, because with a null core no event
        /// handlers are attached.
        /// </summary>
        public InformationViewModel(ConfiguratorCore core)
        {
            _core = core;

            RegistEvents();
            RegistCommands();
        }

        #endregion

        #region public properties

        public DelegateCommand<InformationValueObject> EditAccessoriesCommand { get; set; }

        public IEnumerable<InformationValueObject> InformationObjects
        {
            get { return _informationObjects; }
            set
            {
                _informationObjects = value;
                RaisePropertyChanged(() => InformationObjects);
            }
        }

        /// <summary>
        /// Besides raising PropertyChanged, the setter copies the flag into the core's
        /// InformationViewRunning. It is also set from the background task in
        /// DefineInformationObjectsAsync, so the notification can be raised off the UI thread.
        /// </summary>
        public bool RefreshRunning
        {
            get { return _refreshRunning; }
            set
            {
                _refreshRunning = value;
                if (_core != null)
                {
                    _core.InformationViewRunning = value;
                }
                RaisePropertyChanged(() => RefreshRunning);
            }
        }

        public DelegateCommand<string> StartCertificateUrlCommand { get; private set; }

        public DelegateCommand<string> StartUrlCommand { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// Each article number becomes one entry with its text in the current culture. The first
        /// accessory type reported for the number decides IsAccessoriesNeeded. IsForeignProduct is
        /// set here only for articles that need accessories. A null array yields an empty list.
        /// Prices are written into these same instances later by OnCommercialDataCallback, so the
        /// list can still change after it is returned.
        /// </summary>
        private IEnumerable<InformationValueObject> ConvertToInformationObjects(params string[] mlfbs)
        {
            if (mlfbs == null)
            {
                return new List<InformationValueObject>();
            }

            // ToList materialises the entries once, so the flag loop below and the price callback
            // work on the same objects. A deferred Select would create new objects on every
            // enumeration.
            List<InformationValueObject> resultList = mlfbs.Select(mlfb => new InformationValueObject(mlfb,
                NlogHelper.ProductService.GetArticleText(mlfb, NlogHelper.CultureService.CurrentCulture))).ToList();

            foreach (InformationValueObject infoObject in resultList)
            {
                string accessoryType = NlogHelper.AccessoryTypeService.GetAccessoriesTypes(infoObject.ArticleMlfb)
                    .FirstOrDefault();

                // A null or empty type means the article has no accessories, and the other
                // accessory flags stay at their defaults.
                if (string.IsNullOrEmpty(accessoryType))
                {
                    infoObject.IsAccessoriesNeeded = false;
                }
                else
                {
                    infoObject.IsAccessoriesNeeded = true;

                    if (NlogHelper.AccessoryTypeService.HasAccessoriesSelection(accessoryType))
                    {
                        infoObject.IsAccessoriesUndefined = true;
                    }

                    infoObject.IsForeignProduct = NlogHelper.ProductService.IsMemberOfArticleGroup(
                        infoObject.ArticleMlfb, "ForeignProduct");
                }
            }

            // Prices are requested only when IsMember returns true. The callback fills
            // ArticlePrize whenever the service answers.
            if (NlogHelper.CommercialService.IsMember())
            {
                NlogHelper.CommercialService.GetCommercialDatasAsync(
                    resultList.Select(item => item.ArticleMlfb),
                    commercialDatas => OnCommercialDataCallback(resultList, commercialDatas));
            }

            return resultList;
        }

        /// <summary>
        /// RefreshRunning is set before the task starts and reset at the end of the background
        /// work, before the continuation publishes. Only catalog items flagged IsArticle contribute
        /// article numbers. The continuation runs on _core.CurrentScheduler, so publishing the
        /// results and invoking queued actions happen there.
        /// </summary>
        private void DefineInformationObjectsAsync(IEnumerable<CatalogItem> catalogItems)
        {
            RefreshRunning = true;
            Task.Factory.StartNew(() =>
            {
                List<InformationValueObject> infoObjects =
                    ConvertToInformationObjects(catalogItems.Where(item => item.IsArticle).Select(item => item.Mlfb).ToArray())
                        .ToList();
                DefineMetaInformations(infoObjects);
                RefreshRunning = false;
                return infoObjects;
            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default).ContinueWith(
                taskResult =>
                {
                    // The old entries and their image presenters are disposed before the result is
                    // checked. A faulted or empty refresh therefore leaves the panel empty rather
                    // than showing the previous selection.
                    ResetAllInformationObjects();
                    // IsFaulted is tested first because reading Result on a faulted task throws an
                    // AggregateException.
                    if (taskResult.IsFaulted || taskResult?.Result == null || 
                        !taskResult.Result.Any())
                    {
                        return;
                    }
                    InformationObjects = taskResult.Result;
                    // The command states are re-evaluated because EditAccessories depends on the
                    // new entries and on the selection count.
                    RefreshCommand();
                    if (_reloadAccessories == null || !_reloadAccessories.Any())
                    {
                        return;
                    }
                    IList<Action> executedObjects = new List<Action>();
                    // The loop runs over a snapshot copy, so the list may change while the queued
                    // actions run.
                    foreach (Action reloadAccessory in _reloadAccessories.ToList())
                    {
                        reloadAccessory.Invoke();
                        executedObjects.Add(reloadAccessory);
                    }

                    _reloadAccessories.Remove(executedObjects);
                },
                _core.CurrentScheduler).ExceptionHandler(NlogHelper.Logger, this);
        }

        /// <summary>
        /// Returns without changes when the core or the list is null, or when any selected slot is
        /// null. The dictionary maps each selected slot to its articles, leaving out those that the
        /// ignore filter drops. SelectedSlots must not hold the same slot twice, because
        /// ToDictionary throws on duplicate keys.
        /// </summary>
        private void DefineMetaInformations(IEnumerable<InformationValueObject> informationObjects)
        {
            if (_core == null)
            {
                return;
            }
            if (informationObjects == null)
            {
                return;
            }
            if (_core.SelectedSlots.Any(slot => null == slot))
            {
                return;
            }
            IDictionary<Slot, IEnumerable<Article>> slotRelation = _core.SelectedSlots.ToDictionary(slot => slot,
                slot =>
                    SlotHelper.GetArticles(NlogHelper.SolutionGraph, slot, SlotHelper.IgnoreAutoRuleArticlesFilter));

            foreach (InformationValueObject informationObject in informationObjects)
            {
                if (NeedArticleCertificate(informationObject))
                {
                    informationObject.NeedCertificate = true;
                }

                if (informationObject.IsAccessoriesNeeded)
                {
                    // Collects the selected slots whose articles include this entry's article
                    // number.
                    List<KeyValuePair<Slot, IEnumerable<Article>>> filterdSlots = slotRelation.Where(
                        relation =>
                            relation.Value.Any(article => article.Mlfb == informationObject.ArticleMlfb))
                        .Select(
                            relation => relation)
                        .ToList();

                    // If the article sits in several slots whose contents differ, its accessories
                    // cannot be chosen. The entry is then skipped completely, so it gets no
                    // foreign-product flag and no image.
                    if (filterdSlots.Count > 1)
                    {
                        if (!HasAllSameArticle(filterdSlots.Select(relation => relation.Value).ToList()))
                        {
                            continue;
                        }
                    }
                    // When no slot matched, this is the default pair, and its Key is null.
                    KeyValuePair<Slot, IEnumerable<Article>> chosenAccessoriesSlot = filterdSlots.FirstOrDefault();
                    IList<IGrouping<string, string>> accessoriesMlfbsGrouped;

                    bool accessoriesDefinedBySlot = false;
                    Slot firstSlot = _core.SelectedSlots.FirstOrDefault();
                    // No slot holds the article, so the service calculates accessories for the
                    // current device and the first selected slot. The local flag becomes true, and
                    // it is later passed to UpdateAccessorySelection as saveAccessoryChoice.
                    if (null == chosenAccessoriesSlot.Key)
                    {
                        accessoriesMlfbsGrouped = NlogHelper.AccessoryTypeService.CalculateAccessoryMlfbs(
                            _core.CurrentDevice, firstSlot, informationObject.ArticleMlfb).GroupBy(
                            item => item).ToList();

                        accessoriesDefinedBySlot = true;
                    }
                    else
                    {
                        // The slot already holds the article, so its Accessory-typed articles are
                        // used, grouped by number so that duplicates become counts. Only the entry
                        // is marked as defined by slot here.
                        accessoriesMlfbsGrouped = chosenAccessoriesSlot.Value.OfType<Accessory>()
                            .Select(acc => acc.Mlfb).GroupBy(
                            item => item).ToList();
                        informationObject.AccessoriesDefineBySlot = true;
                    }

                    // If the article has no accessory type for the first slot, both accessory
                    // flags are cleared and the list is emptied. The entry then takes the
                    // image-only path below and skips the foreign-product update.
                    if (!NlogHelper.AccessoryTypeService.HasAccessoriesType(NlogHelper.SolutionGraph,
                        informationObject.ArticleMlfb, firstSlot))
                    {
                        informationObject.IsAccessoriesUndefined = false;
                        informationObject.IsAccessoriesNeeded = false;
                        accessoriesMlfbsGrouped = new IGrouping<string, string>[] {};
                    }
                    if (!accessoriesMlfbsGrouped.Any())
                    {
                        RefeshInformationObjectImages(informationObject);
                        continue;
                    }

                    // Each group becomes one entry whose count is the group size. For example [F,
                    // F, C] gives F with count 2 and C with count 1, sorted by OrderAccessories.
                    var convertedObjects = accessoriesMlfbsGrouped.Select(
                        groupedAccessoryMlfb =>
                            new InformationValueObject(groupedAccessoryMlfb.Key,
                                NlogHelper.ProductService.GetArticleText(groupedAccessoryMlfb.Key,
                                    NlogHelper.CultureService.CurrentCulture))
                            {
                                IdentityAccessoryMlfbsCount = groupedAccessoryMlfb.Count()
                            })
                        .OrderBy(OrderAccessories).ToList();

                    if (NlogHelper.CommercialService.IsMember())
                    {
                        NlogHelper.CommercialService.GetCommercialDatasAsync(
                            convertedObjects.Select(item => item.ArticleMlfb),
                            commercialDatas => OnCommercialDataCallback(convertedObjects, commercialDatas));
                    }

                    // The counts are expanded back into a flat number list and stored in the
                    // core's selection for this accessory type.
                    UpdateAccessorySelection(informationObject, GetMergedAccessoryAsSingleList(convertedObjects),
                        accessoriesDefinedBySlot);

                    informationObject.Accessories = convertedObjects;
                }
                // This runs for every entry that reaches this point, including entries that need
                // no accessories.
                informationObject.IsForeignProduct = NlogHelper.ProductService.IsMemberOfArticleGroup(
                    informationObject.ArticleMlfb, "ForeignProduct");

                // Must come after Accessories is set, because the image is built from the entry's
                // composite of article numbers.
                RefeshInformationObjectImages(informationObject);
            }
        }

        /// <summary>
        /// Sort key for accessory entries: front plug 0, cable 1, connection module 2, anything
        /// else 3. An article in several groups gets the smallest key that matches. OrderBy is
        /// stable, so entries with equal keys keep their grouping order.
        /// </summary>
        private int OrderAccessories(InformationValueObject arg)
        {
            string[] groupNames = NlogHelper.ProductService.GetArticleGroupNames(arg.ArticleMlfb).ToArray();
            if (groupNames.Contains("FrontplugModule"))
            {
                return 0;
            }
            if (groupNames.Contains("Cable"))
            {
                return 1;
            }
            if (groupNames.Contains("ConnectionModule"))
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// The base is disposed first, then the entries and their images, and finally the core and
        /// the pending actions are dropped.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ResetAllInformationObjects();
            _core = null;
            _reloadAccessories = null;

        }

        /// <summary>
        /// Reverses the grouping by repeating each number by its count. For example A with count 2
        /// and B with count 1 gives [A, A, B]. A count of zero or less adds nothing, and a null
        /// input gives an empty list.
        /// </summary>
        private IEnumerable<string> GetMergedAccessoryAsSingleList(
            IEnumerable<InformationValueObject> accInfoObjects)
        {
            if (accInfoObjects == null)
            {
                return new List<string>();
            }
            List<string> accessoryMlfbs = new List<string>();

            foreach (InformationValueObject accInfoObject in accInfoObjects)
            {
                for (int i = 0; i < accInfoObject.IdentityAccessoryMlfbsCount; i++)
                {
                    accessoryMlfbs.Add(accInfoObject.ArticleMlfb);
                }
            }

            return accessoryMlfbs;
        }

        /// <summary>
        /// Returns true for a null or empty list. Every later slot is compared with the first one:
        /// it must hold the same number of articles and contain each distinct number of the first.
        /// For example [A, X] against [A, Y] has equal counts, but only A is shared, so the result
        /// is false.
        /// </summary>
        private bool HasAllSameArticle(IList<IEnumerable<Article>> articleAmounts)
        {
            if(articleAmounts == null || !articleAmounts.Any())
            {
                return true;
            }
            List<string> mlfbsToCheckAll =
                articleAmounts.First().Select(article => article.Mlfb).ToList();
            List<string> comparingMlfbs = mlfbsToCheckAll.Distinct().ToList();

            for (var i = 1; i < articleAmounts.Count; i++)
            {
                IEnumerable<Article> accessoryAmountSlot = articleAmounts[i];

                List<string> accessoriesMlfb = accessoryAmountSlot.Select(article => article.Mlfb).ToList();
                if (mlfbsToCheckAll.Count != accessoriesMlfb.Count)
                {
                    return false;
                }
                if (comparingMlfbs.Intersect(accessoriesMlfb.Distinct()).Count() != comparingMlfbs.Count)
                {
                    return false;
                }
            }

            return true;
        }
 
        /// <summary>
        /// True when any device type of the article, under the normal editions filter, has a name
        /// in DeviceTypesWithCertificate.
        /// </summary>
        private static bool NeedArticleCertificate(InformationValueObject informationObject)
        {
            return
                NlogHelper.ProductService.GetDeviceTypesForArticle(informationObject.ArticleMlfb, EditionsFilterMode.Normal)
                    .Select(deviceType => deviceType.Name).Intersect(DeviceTypesWithCertificate).Any();
        }

        /// <summary>
        /// A null item is ignored. While a refresh runs, a closure that captures the item is queued
        /// and replayed after publishing, so the update is applied to the new entries.
        /// </summary>
        private void OnAccessoriesSelectionChanged(AccessoriesSelectionItem accessoriesSelectionItem)
        {
            if (accessoriesSelectionItem == null)
            {
                return;
            }
            if (RefreshRunning)
            {
                _reloadAccessories.Add(() => RefreshAccessories(accessoriesSelectionItem));
                return;
            }
            RefreshAccessories(accessoriesSelectionItem);
        }

        /// <summary>
        /// Static, so it changes only the list captured when the request was made. Each price goes
        /// to the first entry with a matching number, and data for unknown numbers is ignored.
        /// </summary>
        private static void OnCommercialDataCallback(List<InformationValueObject> informationObjects, IEnumerable<CommercialData> commercialDatas)
        {
            if (commercialDatas == null)
            {
                return;
            }
            if (informationObjects == null)
            {
                return;
            }

            foreach (CommercialData commercialData in commercialDatas)
            {
                InformationValueObject informationObject = informationObjects.FirstOrDefault(
                    article =>
                        article.ArticleMlfb == commercialData.Mlfb);
                if (informationObject != null)
                {
                    informationObject.ArticlePrize =
                        CurrencyHelper.GetDisplayedPrize(commercialData, NlogHelper.ProductService,
                            NlogHelper.LocaleText, true, false);
                }
            }
        }

        /// <summary>
        /// Disabled when more than one catalog item is selected or when no entry is given.
        /// Otherwise the entry's IsAccessoriesNeeded decides. With a null core the selection count
        /// is not checked.
        /// </summary>
        private bool OnEditAccessoriesCommandCanExcute(InformationValueObject infoObject)
        {
            if (_core != null && _core.SelectedCatalogItems.Count() > 1)
            {
                return false;
            }
            if (infoObject == null)
            {
                return false;
            }
            return infoObject.IsAccessoriesNeeded;
        }

        /// <summary>
        /// The entry is only checked for null. The popup receives the core's whole catalog
        /// selection.
        /// </summary>
        private void OnEditAccessoriesCommandExcute(InformationValueObject infoObject)
        {
            if (infoObject == null)
            {
                return;
            }

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.AccessoriesChooser,
                PopupAreas.Full, _core.SelectedCatalogItems);
        }

        /// <summary>
        /// Starts a new background refresh for every selection change.
        /// </summary>
        private void OnSelectedCatalogItemsChanged(IEnumerable<CatalogItem> catalogItems)
        {
            DefineInformationObjectsAsync(catalogItems);
        }

        private bool OnStartCertificateUrlCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        /// <summary>
        /// Does nothing once Dispose has cleared the core.
        /// </summary>
        private void OnStartCertificateUrlCommandExecute(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            if (_core == null)
            {
                return;
            }

            NlogHelper.CommercialService.OpenCertificateSupportUrl(mlfb,
                NlogHelper.CultureService.CurrentCulture);
        }

        private bool OnStartUrlCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        /// <summary>
        /// Like the certificate command, it returns once the core has been cleared.
        /// </summary>
        private void OnStartUrlCommandExecute(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            if (_core == null)
            {
                return;
            }

            NlogHelper.CommercialService.OpenSupportUrl(mlfb, NlogHelper.CultureService.CurrentCulture);
        }

        /// <summary>
        /// A new presenter is created only when the current image is not already an
        /// IGraphicPresenterArea. The change notification is published every time, so an existing
        /// presenter also reflects changed accessories.
        /// </summary>
        private void RefeshInformationObjectImages(InformationValueObject infoObject)
        {
            if (infoObject == null)
            {
                return;
            }
            if (!(infoObject.ArticleImage is IGraphicPresenterArea))
            {
                GraphicMetaInfos graphicMetaInfo = new GraphicMetaInfos(NlogHelper.ProductService,
                    NlogHelper.Logger, ImageTypes.Hardware);

                infoObject.ArticleImage =
                    GraphicPresenterFactory.GetGraphicPresenter(infoObject.GetAllMlfbAsComposite(), graphicMetaInfo);
            }


            infoObject.PublishArticleImageChanged();
        }

        /// <summary>
        /// A null selection clears the accessories of every entry. Otherwise the selected numbers
        /// are grouped into entries with counts, and prices are requested through
        /// ConvertToInformationObjects. Entries with no accessory type for the first slot lose
        /// IsAccessoriesNeeded. Entries defined by slot take the list without a type check. The
        /// others take it only when their first accessory type equals the selection's type.
        /// </summary>
        private void RefreshAccessories(AccessoriesSelectionItem accessoriesSelection)
        {
            if (accessoriesSelection == null)
            {
                InformationObjects.ForEach(item => item.Accessories = null);
                return;
            }

            IEnumerable<IGrouping<string, string>> accMlfbsGrouped =
                accessoriesSelection.AccessoryMlfbs.GroupBy(item => item);

            List<InformationValueObject> convertedObjects = new List<InformationValueObject>();
            foreach (IGrouping<string, string> accessories in accMlfbsGrouped)
            {
                InformationValueObject infoObject = ConvertToInformationObjects(accessories.Key).FirstOrDefault();
                if (infoObject == null)
                {
                    continue;
                }

                infoObject.IdentityAccessoryMlfbsCount = accessories.Count();
                convertedObjects.Add(infoObject);
            }
            if (InformationObjects == null)
            {
                return;
            }
            foreach (InformationValueObject infoObject in InformationObjects)
            {
                if (
                    !NlogHelper.AccessoryTypeService.HasAccessoriesType(NlogHelper.SolutionGraph,
                        infoObject.ArticleMlfb, _core.SelectedSlots.FirstOrDefault()))
                {
                    infoObject.IsAccessoriesNeeded = false;
                    continue;
                }
                if (infoObject.AccessoriesDefineBySlot)
                {
                    infoObject.Accessories = convertedObjects;
                    RefeshInformationObjectImages(infoObject);
                    continue;
                }
                string accessoryType =
                    NlogHelper.AccessoryTypeService.GetAccessoriesTypes(infoObject.ArticleMlfb).FirstOrDefault();

                if (accessoriesSelection.AccessoryType != accessoryType)
                {
                    continue;
                }
                // When the user has not changed the accessories, the list is replaced by its
                // mapped form. The replacement also carries over to later matching entries in this
                // loop.
                if (!_core.AccessoryChangedByUser)
                {
                    convertedObjects = StartMappingAccessoryMlfbs(accessoriesSelection, infoObject, convertedObjects)
                        .ToList();
                }
                infoObject.Accessories = convertedObjects;
                RefeshInformationObjectImages(infoObject);
            }
        }

        /// <summary>
        /// Runs after each publish. The null checks skip commands that UnregistCommands has
        /// cleared.
        /// </summary>
        internal override void RefreshCommand()
        {
            base.RefreshCommand();
            StartUrlCommand?.RaiseCanExecuteChanged();
            StartCertificateUrlCommand?.RaiseCanExecuteChanged();
            EditAccessoriesCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called from the constructor. Because the override is sealed, no derived class can change
        /// what runs during construction.
        /// </summary>
        internal sealed override void RegistCommands()
        {
            base.RegistCommands();
            StartUrlCommand = new DelegateCommand<string>(OnStartUrlCommandExecute, OnStartUrlCommandCanExecute);
            StartCertificateUrlCommand = new DelegateCommand<string>(OnStartCertificateUrlCommandExecute,
                OnStartCertificateUrlCommandCanExecute);
            EditAccessoriesCommand = new DelegateCommand<InformationValueObject>(OnEditAccessoriesCommandExcute,
                OnEditAccessoriesCommandCanExcute);
        }

        /// <summary>
        /// Both handlers are attached only when a core is present, and UnregistEvents removes them
        /// under the same condition.
        /// </summary>
        internal sealed override void RegistEvents()
        {
            base.RegistEvents();
            if (_core != null)
            {
                _core.SelectedCatalogItemsChanged += OnSelectedCatalogItemsChanged;
                NlogHelper.AccessoryTypeService.AccessoriesSelectionUpdated += OnAccessoriesSelectionChanged;
            }
        }

        /// <summary>
        /// Each entry's image presenter is disposed before the entry itself. Setting the property
        /// to null then raises PropertyChanged.
        /// </summary>
        private void ResetAllInformationObjects()
        {
            if (InformationObjects == null)
            {
                return;
            }
            foreach (InformationValueObject informationObject in InformationObjects)
            {
                (informationObject.ArticleImage as IGraphicPresenterArea)?.Dispose();
                informationObject.Dispose();
            }
            InformationObjects = null;
        }

        /// <summary>
        /// Returns the input unchanged when the selection or the catalog entry is null, and an
        /// empty list when there are no accessories. The flat list is mapped by the service for the
        /// first selected slot, and empty numbers are dropped. The selection keeps the mapped list,
        /// or the flat list when mapping gave nothing. The returned entries are built only from the
        /// mapped numbers, so an empty mapping returns an empty list.
        /// </summary>
        private IEnumerable<InformationValueObject> StartMappingAccessoryMlfbs(AccessoriesSelectionItem accSelection, 
            InformationValueObject catalogInfoObject, List<InformationValueObject> accInfoObjects)
        {
            if (accSelection == null)
            {
                return accInfoObjects;
            }
            if (catalogInfoObject == null)
            {
                return accInfoObjects;
            }
            if (accInfoObjects == null || !accInfoObjects.Any())
            {
                return new List<InformationValueObject>();
            }

            List<string> accessoryMlfbs = GetMergedAccessoryAsSingleList(accInfoObjects).ToList();
            List<string> mappedAccessoryMlfbSlot = new List<string>();
            if (null != _core.SelectedSlots.FirstOrDefault())
            {
                mappedAccessoryMlfbSlot = NlogHelper.AccessoryTypeService.MapAccesoryMlfbs(accSelection.AccessoryType,
                    catalogInfoObject.ArticleMlfb, accessoryMlfbs, _core.CurrentDevice,
                    _core.SelectedSlots.FirstOrDefault(), NlogHelper.SolutionGraph)
                    .Where(mlfb => !string.IsNullOrEmpty(mlfb)).ToList();
            }

            accSelection.AccessoryMlfbs = mappedAccessoryMlfbSlot.Any()
                ? mappedAccessoryMlfbSlot
                : accessoryMlfbs;

            IEnumerable<IGrouping<string, string>> accMlfbsGrouped =
                mappedAccessoryMlfbSlot.GroupBy(item => item);

            List<InformationValueObject> convertedObjects = new List<InformationValueObject>();
            foreach (IGrouping<string, string> accessories in accMlfbsGrouped)
            {
                InformationValueObject infoObject = ConvertToInformationObjects(accessories.Key).FirstOrDefault();
                if (infoObject == null)
                {
                    continue;
                }

                infoObject.IdentityAccessoryMlfbsCount = accessories.Count();
                convertedObjects.Add(infoObject);
            }
            return convertedObjects;
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            StartUrlCommand = null;
            EditAccessoriesCommand = null;
        }

        /// <summary>
        /// Must run while _core is still set, because with a null core neither handler is removed.
        /// </summary>
        internal override void UnregistEvents()
        {
            base.UnregistEvents();
            if (_core != null)
            {
                _core.SelectedCatalogItemsChanged -= OnSelectedCatalogItemsChanged;
                NlogHelper.AccessoryTypeService.AccessoriesSelectionUpdated -= OnAccessoriesSelectionChanged;
            }
        }

        /// <summary>
        /// Uses the article's first accessory type, and nothing happens when there is none. The
        /// core provides the selection object for that type, with saveAccessoryChoice passed
        /// through, and the flat number list replaces its contents.
        /// </summary>
        private void UpdateAccessorySelection(InformationValueObject informationObject,
            IEnumerable<string> accessoryMlfbs, bool saveAccessoryChoice)
        {
            if (informationObject == null)
            {
                return;
            }
            string accessoryType =
                NlogHelper.AccessoryTypeService.GetAccessoriesTypes(informationObject.ArticleMlfb).FirstOrDefault();

            if (string.IsNullOrEmpty(accessoryType))
            {
                return;
            }
            AccessoriesSelectionItem accSelection = _core.GetAccessoriesSelection(accessoryType,
                saveAccessoryChoice);
            if (accSelection != null)
            {
                accSelection.AccessoryMlfbs = accessoryMlfbs;
            }
        }

        #endregion
    }
}
