/*
 * Coordinates the configurator screen for one device by building the details, unplugged-articles,
 * product-overview and configuration-option areas from a shared ConfiguratorCore, then keeping
 * them in step with the solution graph. Change-tracking records first pass through
 * ChangeTrackingFilter and then reach ObserverSubjectUpdated. There, a configuration-option change
 * rebuilds every slot, while any other change updates only the affected racks and slots. Catalog
 * placements arrive through the core's PlaceCatalogItems event and are routed by article type into
 * create commands for modules, racks or accessories. Selection events keep _lastSelectedRacks
 * current, and both module placement and next-empty-slot selection read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using static Cyravex.Base.Prism.SelectionTool.Messages.ShowMdcRuleViolationTechMessage;
using Cyravex.Base.Settings;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details;
using Cyravex.Text;
using Cyravex.Transaction;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator
{
    public class MasterConfiguratorViewModel : MdcBaseViewModel, IObserver
    {
        #region Fields
        /// <summary>
        /// Holds the rack view models of the most recent rack or slot selection. It is replaced on
        /// every selection event and set to null by Dispose.
        /// </summary>
        private IList<RackViewModel> _lastSelectedRacks = new List<RackViewModel>();

        #endregion

        #region ctor
        /// <summary>
        /// The core must be non-null and have a current device, because DefineAreas reads
        /// _core.CurrentDevice without a null check.
        /// </summary>
        public MasterConfiguratorViewModel(ConfiguratorCore core)
        {
            _core = core;

            // Events and the change-tracking attachment are registered before DefineAreas creates
            // the areas, so the handlers check the areas for null.
            RegistEvents();
            RegistCommands();
            DefineAreas();
        }
        #endregion

        #region Properties
        /// <summary>
        /// False without a core, in the "PanelControlConfigurator" module, or when
        /// DeviceDimensionHelper rejects the device. ObserverSubjectUpdated re-raises it after
        /// every non-option change.
        /// </summary>
        public bool CanShowDeviceDimensionRulers
        {
            get { return _core != null && _core.ModuleNameId != "PanelControlConfigurator" && DeviceDimensionHelper.CanShowDeviceDimension(_core.CurrentDevice); }
        }
        public IConfigurationOptionArea ConfigurationOptionArea
        {
            get { return _configurationOptionArea; }
        }
        public IEnumerable<DetailsViewModelBase> DetailsAreas
        {
            get { return _detailsAreas; }
            set
            {
                _detailsAreas = value;
                RaisePropertyChanged(() => DetailsAreas);
            }
        }
        public ProductOverviewViewModel ProductOverviewArea
        {
            get { return _productOverviewArea; }
            set
            {
                _productOverviewArea = value;
                RaisePropertyChanged(() => ProductOverviewArea);
            }
        }
        public RuleInfoValueObject RuleMetaInfos
        {
            get { return _ruleMetaInfos; }
            set
            {
                _ruleMetaInfos = value;
                RaisePropertyChanged(() => RuleMetaInfos);
            }
        }
        /// <summary>
        /// DefineAreas first sets this to the first details area, and OnShowDetailsArea replaces it
        /// later.
        /// </summary>
        public DetailsViewModelBase SelectedDetailsAreaArea
        {
            get { return _selectedDetailsArea; }
            set
            {
                _selectedDetailsArea = value;
                RaisePropertyChanged(() => SelectedDetailsAreaArea);
            }
        }
        public DelegateCommand ShowAcknowledgementCommand { get; private set; }
        /// <summary>
        /// Backed by the application settings, so the value outlives this view model and is shared
        /// with anything else reading those settings.
        /// </summary>
        public bool ShowDeviceDimensionRulers
        {
            get { return ServiceHelper.AppSettings.ShowDeviceDimensionRulers; }
            set
            {
                // Returning early on an unchanged value avoids a settings save and a redundant
                // notification.
                if (value == ServiceHelper.AppSettings.ShowDeviceDimensionRulers) return;

                ServiceHelper.AppSettings.ShowDeviceDimensionRulers = value;
                ServiceHelper.AppSettings.Save();
                RaisePropertyChanged(() => ShowDeviceDimensionRulers);
            }
        }
        public DelegateCommand ShowErrorListCommand { get; private set; }
        public UnpluggedArticlesAreaViewModel UnpluggedArticlesArea
        {
            get { return _unpluggedArticlesArea; }
            set
            {
                _unpluggedArticlesArea = value;
                RaisePropertyChanged(() => UnpluggedArticlesArea);
            }
        }
        #endregion

        #region Functions
        #region Public
        #region IObserver

        /// <summary>
        /// Receives the output of ChangeTrackingFilter, which is a
        /// List&lt;IEnumerable&lt;object&gt;&gt;, so the cast succeeds for filtered data; any other
        /// shape is ignored. The summary and unplugged areas refresh on every accepted
        /// notification, even when the overview is missing.
        /// </summary>
        public void ObserverSubjectUpdated(object changedObjects, object args)
        {
            var list = changedObjects as List<IEnumerable<object>>;
            if (list == null) return;

            // Each inner sequence becomes a list because the helpers read its element 0 to
            // classify the entry. Every recorded entry must therefore hold at least one object.
            var recordedObjects = list.Select(recordedObject => recordedObject.ToList()).ToList();

            RefreshArticlesSummary();
            RefreshUnplugArticlesArea();

            if (ProductOverviewArea == null)
                return;

            if (_core == null)
                return;

            // An option change rebuilds from every slot of every rack of the current device, not
            // from the changed objects, and it never moves the selection to a new slot.
            if (HasConfigurationOptionChanged(recordedObjects))
            {
                var allSlots = ServiceHelper.SolutionGraph.GetRacks(_core.CurrentDevice, false).ToList().Select(rack => ServiceHelper.SolutionGraph.GetSlots(rack)).SelectMany(item => item).ToList();
                ProductOverviewArea.UpdateSlots(allSlots.ToArray());
                ProductOverviewArea.UpdateCurrentSelection();

                foreach (var rackViewModel in ProductOverviewArea.Racks)
                {
                    rackViewModel.Refresh();
                }
            }
            else
            {
                List<Rack> racks;
                List<Slot> slots;
                // On any other change, only the racks and slots that FilterChangedObjects derives
                // from the changes are pushed to the overview.
                FilterChangedObjects(recordedObjects, out racks, out slots);

                // UpdateSlots reports whether something was connected. Only then, and only if the
                // core allows it, does the selection jump to the next empty slot within the last
                // selected racks.
                var somethingConnected = ProductOverviewArea.UpdateSlots(slots.ToArray());
                ProductOverviewArea.UpdateRacks(racks.ToArray());

                if (somethingConnected && _core.CanSelectNextSlot)
                    ProductOverviewArea.SelectNextEmptySlot(_lastSelectedRacks);
                else
                    ProductOverviewArea.UpdateCurrentSelection();

                // Resetting to true after each update means a false value set elsewhere suppresses
                // the automatic slot jump for one notification only.
                _core.CanSelectNextSlot = true;

                RaisePropertyChanged(() => CanShowDeviceDimensionRulers);

                foreach (var rackViewModel in ProductOverviewArea.Racks)
                {
                    rackViewModel.Refresh();
                }
            }
        }

        #endregion
        #endregion

        #region Event-Handler
        #region Core
        /// <summary>
        /// Registered as the change-tracking filter in RegistEvents. It narrows raw change entries
        /// to those about the current device, and it collapses the result to a single configuration
        /// option whenever one is seen. Example: entries [Slot s], [Article a],
        /// [ConfigurationOption o] give only [[o]], because the option clears what was gathered
        /// before and stops the loop.
        /// </summary>
        private IEnumerable<IEnumerable<object>> ChangeTrackingFilter(object changedObjects, object args)
        {
            var changeTrackingEntities = changedObjects as IEnumerable<IEnumerable<object>>;
            if (changeTrackingEntities == null) return null;

            if (_core == null) return null;

            var identifiablesOfCurrentDevice = DeviceHelper.GetComponents(ServiceHelper.SolutionGraph, _core.CurrentDevice).ToList();
            var filteredEntities = new List<IEnumerable<object>>();

            foreach (var changedEntries in changeTrackingEntities)
            {
                var changedEntityElements = changedEntries.ToList();
                // The type of element 0 decides how the whole entry is treated.
                if (changedEntityElements[0] is Slot)
                {
                    filteredEntities.Add(changedEntityElements);
                    continue;
                }

                // Any entry type can add the subset of its elements that are components of the
                // current device. An article entry can therefore be added twice, once as this
                // subset and once whole; FilterChangedObjects later removes duplicates by Id.
                var relevantIdentifiables = identifiablesOfCurrentDevice.Where(changedEntityElements.Contains).ToList();
                if (relevantIdentifiables.Any())
                {
                    filteredEntities.Add(relevantIdentifiables);
                }

                if (changedEntityElements[0] is Article)
                {
                    filteredEntities.Add(changedEntityElements);
                    continue;
                }

                if (changedEntityElements[0] is Connection)
                {
                    var connection = changedEntityElements[0] as Connection;
                    // A connection from a configuration option counts as an option change.
                    // Everything gathered so far is discarded so that ObserverSubjectUpdated takes
                    // the full-rebuild path.
                    if (connection.Source is ConfigurationOption)
                    {
                        filteredEntities.Clear();
                        filteredEntities.Add(new List<object>{ connection.Source });
                        break;
                    }

                    // A connection with no association in the graph is kept without a device
                    // check. An associated connection is kept only if its parent device is the
                    // current one.
                    if (!ServiceHelper.SolutionGraph.ExistsIdentifiableAssociation(connection))
                    {
                        filteredEntities.Add(changedEntityElements);
                        continue;
                    }

                    var device = ServiceHelper.SolutionGraph.GetParent<Device>(connection);
                    if (null != device && _core.CurrentDevice == device)
                    {
                        filteredEntities.Add(changedEntityElements);
                    }
                }

                if (changedEntityElements[0] is ConfigurationOption)
                {
                    filteredEntities.Clear();
                    filteredEntities.Add(changedEntityElements);
                    break;
                }
            }

            // Returns null rather than an empty list when nothing is relevant.
            if (filteredEntities.Count <= 0) return null;
            
            return new List<IEnumerable<object>>(filteredEntities);
        }

        /// <summary>
        /// The first non-empty ArticleType becomes the master, and any later item with a different
        /// type makes the check fail. Example: types "", "Rack" give true with "Rack", because the
        /// empty first value is overwritten; "Rack", "" give false. A null or empty input gives
        /// true with a null master.
        /// </summary>
        private bool CheckAllSameArticleType(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, out string masterArticleType)
        {
            masterArticleType = null;

            if (placeCatalogItems == null)
                return true;

            foreach (var placeCatalogItem in placeCatalogItems)
            {
                if (string.IsNullOrEmpty(masterArticleType))
                {
                    masterArticleType = placeCatalogItem.ArticleType;
                }
                else if (placeCatalogItem.ArticleType != masterArticleType)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A slot target is used only when the overview has an active view model for it. A null or
        /// Device target places on _core.CurrentDevice, even when the target is another device. Any
        /// other target, including an inactive slot, is only logged, and nothing is created.
        /// </summary>
        private void CreateAccessories(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, IIdentifiable<string> placementTarget)
        {
            if (placeCatalogItems == null)
                return;

            if (_core == null)
                return;

            if (placementTarget is Slot && ProductOverviewArea != null)
            {
                var suitableSlot = ProductOverviewArea.GetSuitableSlotViewModels(new[] { placementTarget as Slot }).FirstOrDefault();
                if (suitableSlot != null && suitableSlot.IsActive)
                {
                    CreateArticlesOnSlot(placeCatalogItems, suitableSlot.Slot);
                    return;
                }
            }

            if ( placementTarget == null || placementTarget is Device)
            {
                var modulesCommand = new CreateArticlesToDeviceCommand();
                modulesCommand.Articles.AddRange(placeCatalogItems.Select(CreateArticleMetaInfo));
                modulesCommand.Device = _core.CurrentDevice;
                modulesCommand.Execute();
            }
            else
            {
                ServiceHelper.Logger.Info(new ModularDeviceConfiguratorException("Individual accessories can only be added to the device."), this);
            }
        }

        /// <summary>
        /// Article properties are added first and catalog item properties after them.
        /// Dictionary.Add throws on a duplicate key, so the two sets must not share a key.
        /// </summary>
        private static ArticleMetaInfo CreateArticleMetaInfo(PlaceCatalogItemValueObject placeCatalogItem)
        {
            var properties = new Dictionary<string, object>();
            foreach (var articleProperty in placeCatalogItem.Article.Properties)
            {
                properties.Add(articleProperty.Key, articleProperty.Value);
            }
            foreach (var catalogProperty in placeCatalogItem.Properties)
            {
                properties.Add(catalogProperty.Key, catalogProperty.Value);
            }

            return new ArticleMetaInfo
            {
                Mlfb = placeCatalogItem.ArticleMlfb,
                Multiplier = placeCatalogItem.ArticleMultiplier,
                Properties = properties,
                Accessories = placeCatalogItem.AccessoryMlfbs
            };
        }

        /// <summary>
        /// All items go into one CreateModuleCommand for the single target slot.
        /// </summary>
        private void CreateArticlesOnSlot(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, Slot targetSlot)
        {
            if(placeCatalogItems == null || null == targetSlot) return;

            var createModuleCommand = new CreateModuleCommand();
            foreach (var placeCatalogItem in placeCatalogItems)
            {
                createModuleCommand.ArticleMetaInfos.Add(CreateArticleMetaInfo(placeCatalogItem));
            }

            createModuleCommand.Slot = targetSlot;
            createModuleCommand.Execute();
        }

        /// <summary>
        /// Chooses a destination in this order: an explicit active slot; an explicit device; the
        /// current device when there is no overview or no active slot; the only active slot; the
        /// selected active slot; the first empty active slot in the last selected racks; the first
        /// empty active slot anywhere; and finally the current device.
        /// </summary>
        private void CreateModules(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, IIdentifiable<string> placementTarget)
        {
            if (placeCatalogItems == null)
                return;

            if (_core == null)
                return;

            // Unlike accessories, a slot target that is inactive or unknown to the overview falls
            // through to the automatic search below instead of being rejected.
            if (placementTarget is Slot)
            {
                if (ProductOverviewArea != null)
                {
                    var suitableSlot = ProductOverviewArea.GetSuitableSlotViewModels(new[] { placementTarget as Slot }).FirstOrDefault();
                    if (suitableSlot != null && suitableSlot.IsActive)
                    {
                        CreateArticlesOnSlot(placeCatalogItems, suitableSlot.Slot);
                        return;
                    }
                }
            }
            else if (placementTarget is Device)
            {
                CreateModulesOnDevice(placeCatalogItems, placementTarget as Device);
                return;
            }

            if (ProductOverviewArea == null)
            {
                CreateModulesOnDevice(placeCatalogItems, _core.CurrentDevice);
                return;
            }

            var slots = ProductOverviewArea.GetAllSlotViewModel().Where(slotViewModel => slotViewModel.IsActive).ToList();
            if (!slots.Any())
            {
                CreateModulesOnDevice(placeCatalogItems, _core.CurrentDevice);
                return;
            }

            // With exactly one active slot, everything goes there even if it is already occupied.
            if (slots.Count == 1)
            {
                CreateArticlesOnSlot(placeCatalogItems, slots.First().Slot);
                return;
            }

            var selectedSlot = slots.FirstOrDefault(item => item.IsSelected);
            if (selectedSlot != null)
            {
                CreateArticlesOnSlot(placeCatalogItems, selectedSlot.Slot);
                return;
            }

            if (_lastSelectedRacks != null)
            {
                // Restricts the search to the slots of the racks chosen by the latest selection
                // event. If none of those slots is free and active, the search widens to all
                // active slots.
                var allSuitableSlots = ProductOverviewArea.GetAllSlotViewModel(_lastSelectedRacks.SelectMany(item => item.Slots).ToList());
                if (allSuitableSlots.Any())
                {
                    var firstFreeSlot = allSuitableSlots.FirstOrDefault(slot => slot.IsActive && !slot.Articles.Any());
                    if (firstFreeSlot != null)
                    {
                        CreateArticlesOnSlot(placeCatalogItems, firstFreeSlot.Slot);
                        return;
                    }
                }
            }

            // A null article collection counts as empty here. If every active slot is occupied,
            // the items go to the device instead.
            var firstSlot = slots.FirstOrDefault(slot => slot.Articles == null || !slot.Articles.Any());
            if(firstSlot != null)
            {
                CreateArticlesOnSlot(placeCatalogItems, firstSlot.Slot);
                return;
            }

            CreateModulesOnDevice(placeCatalogItems, _core.CurrentDevice);
        }

        /// <summary>
        /// All items are sent in one CreateArticlesToDeviceCommand for the given device.
        /// </summary>
        private void CreateModulesOnDevice(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, Device targetDevice)
        {
            if(placeCatalogItems == null || null == targetDevice) return;

            var modulesCommand = new CreateArticlesToDeviceCommand { Device = targetDevice };
            modulesCommand.Articles.AddRange(placeCatalogItems.Select(CreateArticleMetaInfo));
            modulesCommand.Execute();
        }

        /// <summary>
        /// The placement target is not used; racks are always created on the current device.
        /// </summary>
        private void CreateRacks(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems)
        {
            if (placeCatalogItems == null)
                return;

            if (_core == null)
                return;

            var racksCommand = new CreateRacksCommand();
            foreach (var placeCatalogItem in placeCatalogItems)
            {
                racksCommand.ArticleMetaInfos.Add(CreateArticleMetaInfo(placeCatalogItem));
            }

            racksCommand.Device = _core.CurrentDevice;
            racksCommand.Execute();
        }

        /// <summary>
        /// The three details areas are created in a fixed order, so the article summary is the
        /// initial selection. The device's "ConfigurationControl" flag selects Simple rather than
        /// Cascading configuration options.
        /// </summary>
        private void DefineAreas()
        {
            DetailsAreas = new List<DetailsViewModelBase>
                           {
                               new ArticleSummaryViewModel(_core),
                               new ArticlePropertiesViewModel(_core),
                               new CheckAreaViewModel(_core)
                           };

            // The list is built just above with three entries, so this check always passes here.
            if (DetailsAreas.Any())
                SelectedDetailsAreaArea = DetailsAreas.FirstOrDefault();

            var configurationControl = _core.CurrentDevice.GetBooleanPropery("ConfigurationControl");
            UnpluggedArticlesArea = new UnpluggedArticlesAreaViewModel(_core);
            ProductOverviewArea = new ProductOverviewViewModel(_core);
            var metaInfo = new ConfigurationOptionsMetaInfo(ServiceHelper.LocaleText, ServiceHelper.SolutionGraph, ServiceHelper.ChangeTracking, true, ServiceHelper.ProductService)
                           {
                               ConfigurationOptionType = configurationControl ? ConfigurationOptionType.Simple : ConfigurationOptionType.Cascading,
                               CurrentDevice = _core.CurrentDevice
                           };

            // The factory may return null. In that case no popup handler is attached, and Dispose
            // checks for null before detaching.
            _configurationOptionArea = ConfigurationOptionFactory.GetConfigurationOptionArea(metaInfo);
            if (_configurationOptionArea != null)
            {
                _configurationOptionArea.ConfigurationPopupPerformed += OnConfigurationPopupPerformed;
            }
        }

        /// <summary>
        /// The option area is detached from the popup event before it is reset, so the reset cannot
        /// open the editor popup through this view model.
        /// </summary>
        public override void Dispose()
        {
            _core = null;
            _ruleMetaInfos = null;
            _lastSelectedRacks = null;
            DisposeAreas();

            if (_configurationOptionArea != null)
            {
                _configurationOptionArea.ConfigurationPopupPerformed -= OnConfigurationPopupPerformed;
                _configurationOptionArea.Reset();
            }

            base.Dispose();
        }

        /// <summary>
        /// The backing fields are cleared directly, so no PropertyChanged is raised for the
        /// released areas.
        /// </summary>
        private void DisposeAreas()
        {
            if (DetailsAreas != null)
                DetailsAreas.ForEach(item => item.Dispose());
            _detailsAreas = null;
            if (UnpluggedArticlesArea != null)
                UnpluggedArticlesArea.Dispose();
            _unpluggedArticlesArea = null;
            if (ProductOverviewArea != null)
                ProductOverviewArea.Dispose();
            _productOverviewArea = null;
        }

        /// <summary>
        /// Slots without a graph association are kept directly. Associated slots are kept only when
        /// both ends are set and their parent device Id matches the current device. Articles are
        /// reduced to their slots, slots are ordered by rack position and deduplicated, and each
        /// slot's source rack is added. Example: a change on slot s3 plus a change on an article
        /// placed in s3 yields s3 once, along with its rack.
        /// </summary>
        private void FilterChangedObjects(IEnumerable<List<object>> changedObjects, out List<Rack> racks, out List<Slot> slots)
        {
            racks = new List<Rack>();
            slots = new List<Slot>();

            if (_core == null)
                return;

            var articles = new List<Article>();

            foreach (var changedObject in changedObjects)
            {
                if (changedObject[0] is Slot)
                {
                    var slot = changedObject[0] as Slot;
                    if (!ServiceHelper.SolutionGraph.ExistsIdentifiableAssociation(slot))
                    {
                        slots.Add(slot);
                        continue;
                    }

                    if ((slot.Source != null) && (slot.Target != null))
                    {
                        var device = ServiceHelper.SolutionGraph.GetParent<Device>(slot);
                        if ((null != device) && (_core.CurrentDevice.Id == device.Id))
                        {
                            slots.Add(slot);
                        }
                    }

                    continue;
                }

                if (changedObject[0] is Rack)
                {
                    racks.Add(changedObject[0] as Rack);
                    continue;
                }

                if (changedObject[0] is Article)
                {
                    articles.Add(changedObject[0] as Article);
                    continue;
                }
            }

            // Slots reached through articles are added without the device check used for direct
            // slot changes. An article with no slot is dropped.
            slots.AddRange(articles
                    .DistinctBy(item => item.Id)
                    .Select(article => ServiceHelper.SolutionGraph.GetSlot(article))
                    .Where(slot => null != slot));

            // Ordering before DistinctBy means the surviving slot list runs in rack-position
            // order, which is the order the overview receives.
            slots = slots
                .OrderBy(item => item.SlotPositionInRack)
                .DistinctBy(slot => slot.Id)
                .ToList();

            racks.AddRange(slots
                .Select(slot => slot.Source as Rack)
                .Where(rack => null != rack));

            racks = racks.DistinctBy(rack => rack.Id).ToList();
        }

        /// <summary>
        /// True if any entry starts with a configuration option. ChangeTrackingFilter reduces such
        /// notifications to that single entry.
        /// </summary>
        private bool HasConfigurationOptionChanged(IEnumerable<List<object>> recordedObjects)
        {
            return recordedObjects.Any(objects => objects[0] is ConfigurationOption);
        }
        #endregion

        #region _core
        private void OnConfigurationPopupPerformed()
        {
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.ConfigurationOptionEditor, PopupAreas.Center, null);
        }

        /// <summary>
        /// Only List instances are accepted; any other enumerable is ignored without a message.
        /// Mixed article types are reported to the user and logged, and nothing is placed.
        /// </summary>
        private void OnPlaceCatalogItems(IEnumerable<PlaceCatalogItemValueObject> items, IIdentifiable<string> placementTarget)
        {
            var placeCatalogItems = items as List<PlaceCatalogItemValueObject>;
            if (placeCatalogItems == null)
                return;

            string masterArticleType;
            if (!CheckAllSameArticleType(placeCatalogItems, out masterArticleType))
            {
                ServiceHelper.DialogService.ShowLocalizedMessageBox(ServiceHelper.LocaleText, InconsistencyArticleTypes, PlacingError, string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);

                ServiceHelper.Logger.Warning(new ModularDeviceConfiguratorException("All items to be placed must have the same article type."), this);
                return;
            }

            // An empty list yields a null master type, which the switch sends to the default
            // branch, where it is logged.
            switch (masterArticleType)
            {
                case "Module":
                    CreateModules(placeCatalogItems, placementTarget);
                    break;
                case "Rack":
                    CreateRacks(placeCatalogItems);
                    break;
                case "Accessory":
                    CreateAccessories(placeCatalogItems, placementTarget);
                    break;
                default:
                    ServiceHelper.Logger.Warning(new ModularDeviceConfiguratorException(string.Format("Unknown type of the element to be placed.({0})", masterArticleType)), this);
                    break;
            }
        }

        private void OnRuleInfoChanged(RuleInfoValueObject ruleInfos)
        {
            RuleMetaInfos = ruleInfos;
        }


        /// <summary>
        /// Replaces the stored racks with their overview view models. Racks without a view model
        /// are dropped by GetSuitableRackViewModels.
        /// </summary>
        private void OnSelectedRackChanged(IEnumerable<Rack> racks)
        {
            if (racks == null)
                return;

            if (ProductOverviewArea == null)
                return;

            _lastSelectedRacks = ProductOverviewArea.GetSuitableRackViewModels(racks.ToArray()).ToList();
        }

        private void OnSelectedSlotChanged(IEnumerable<Slot> slots)
        {
            if (slots == null)
                return;

            if (ProductOverviewArea == null)
                return;

            // Null slots and slots without a rack are skipped, and Distinct prevents two slots in
            // the same rack from adding that rack twice.
            var correspondingRacks = slots.Where(slot => null != slot).Select(slot => ServiceHelper.SolutionGraph.GetRack(slot)).Where(item => null != item).Distinct().ToList();
            _lastSelectedRacks = ProductOverviewArea.GetSuitableRackViewModels(correspondingRacks.ToArray()).ToList();
        }
        #endregion

        private bool OnShowAcknowledgementCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the check area filtered to violations that only need acknowledgement. The error
        /// list command below opens the same area filtered to normal rule violations.
        /// </summary>
        private void OnShowAcknowledgementCommandExecute()
        {
            ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.CheckArea, ViolationTypes.OnlyAcknowledgement);
        }

        /// <summary>
        /// Selects the details area matching the requested type and refreshes it with
        /// additionalInfos first, so the area shows the requested filter when it becomes visible.
        /// An unknown type throws, and a missing area is ignored.
        /// </summary>
        private void OnShowDetailsArea(DetailsAreaTypes areaType, object additionalInfos)
        {
            DetailsViewModelBase area;
            switch (areaType)
            {
                case DetailsAreaTypes.ArticleSummary:
                    area = DetailsAreas.FirstOrDefault(item => item is ArticleSummaryViewModel);
                    break;

                case DetailsAreaTypes.ArticleProperties:
                    area = DetailsAreas.FirstOrDefault(item => item is ArticlePropertiesViewModel);
                    break;

                case DetailsAreaTypes.CheckArea:
                    area = DetailsAreas.FirstOrDefault(item => item is CheckAreaViewModel);
                    break;

                default:
                    throw new ModularDeviceConfiguratorException("Unknown value of DetailsAreaTypes: " + areaType);
            }

            if (area == null)
                return;

            area.Refresh(additionalInfos);
            SelectedDetailsAreaArea = area;
        }

        private bool OnShowErrorListCommandCanExecute()
        {
            return true;
        }

        private void OnShowErrorListCommandExecute()
        {
            ConfiguratorLayoutHelper.RaiseShowDetailsArea(DetailsAreaTypes.CheckArea, ViolationTypes.OnlyNormalRule);
        }

        /// <summary>
        /// Only the article summary area is refreshed on change notifications; the properties and
        /// check areas refresh when they are shown.
        /// </summary>
        private void RefreshArticlesSummary()
        {
            if (DetailsAreas == null)
                return;

            var area = DetailsAreas.FirstOrDefault(item => item is ArticleSummaryViewModel);
            if (area != null)
                area.Refresh();
        }

        private void RefreshUnplugArticlesArea()
        {
            if (UnpluggedArticlesArea != null)
                UnpluggedArticlesArea.Refresh();
        }

        /// <summary>
        /// Sealed so the constructor's virtual call cannot reach a further override. The base
        /// registration runs first.
        /// </summary>
        internal sealed override void RegistCommands()
        {
            base.RegistCommands();
            ShowErrorListCommand = new DelegateCommand(OnShowErrorListCommandExecute, OnShowErrorListCommandCanExecute);
            ShowAcknowledgementCommand = new DelegateCommand(OnShowAcknowledgementCommandExecute, OnShowAcknowledgementCommandCanExecute);
        }

        /// <summary>
        /// Subscribes to the core events and to the static ShowDetailsArea event, and attaches this
        /// observer with ChangeTrackingFilter. The static subscription keeps the instance reachable
        /// until UnregistEvents removes it.
        /// </summary>
        internal sealed override void RegistEvents()
        {
            base.RegistEvents();

            if (_core != null)
            {
                _core.SelectedRackChanged += OnSelectedRackChanged;
                _core.SelectedSlotChanged += OnSelectedSlotChanged;
                _core.PlaceCatalogItems += OnPlaceCatalogItems;
                _core.RuleInfoChanged += OnRuleInfoChanged;
            }

            ServiceHelper.ChangeTracking.Manager.Attach(this, ChangeTrackingFilter);
            ConfiguratorLayoutHelper.ShowDetailsArea += OnShowDetailsArea;
        }

        internal override void UnregistCommands()
        {
            base.UnregistCommands();
            ShowErrorListCommand = null;
            ShowAcknowledgementCommand = null;
        }

        /// <summary>
        /// Mirrors RegistEvents. The core events are detached only while _core is still set.
        /// </summary>
        internal override void UnregistEvents()
        {
            base.UnregistEvents();

            if (_core != null)
            {
                _core.SelectedRackChanged -= OnSelectedRackChanged;
                _core.SelectedSlotChanged -= OnSelectedSlotChanged;
                _core.PlaceCatalogItems -= OnPlaceCatalogItems;
                _core.RuleInfoChanged -= OnRuleInfoChanged;
            }

            ServiceHelper.ChangeTracking.Manager.Detach(this);
            ConfiguratorLayoutHelper.ShowDetailsArea -= OnShowDetailsArea;
        }
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Created by DefineAreas; it may be null when the factory returns no area.
        /// </summary>
        private IConfigurationOptionArea _configurationOptionArea;
        private ConfiguratorCore _core;
        private IEnumerable<DetailsViewModelBase> _detailsAreas;
        private ProductOverviewViewModel _productOverviewArea;
        private RuleInfoValueObject _ruleMetaInfos;
        private DetailsViewModelBase _selectedDetailsArea;
        private UnpluggedArticlesAreaViewModel _unpluggedArticlesArea;
        /// <summary>
        /// Localization keys used for the caption and text of the mixed-article-type message box.
        /// </summary>
        private const string InconsistencyArticleTypes = "MDC.Configuration.InconsistencyArticleTypes";
        private const string PlacingError = "MDC.Configuration.PlacingError";
        #endregion
    }
}
