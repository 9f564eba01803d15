/*
 * Holds the configurator's shared selection state (selected catalog items, racks and slots, and
 * the current rule info) and raises an event each time one of them is assigned, so views can
 * follow it. Placement runs through the public RaisePlaceCatalogItems, which looks up a stored
 * accessory choice for each article. If no article lacks a choice, it raises PlaceCatalogItems at
 * once. Otherwise it keeps the request in the _temp fields and opens an info popup, then the
 * accessories chooser, and OnPopupClose replays the kept request once the chooser closes with a
 * result. Dispose drops subscribers first, then records the current device's slots in
 * LastSlotSelection before nulling the state, so GetLastSlotSelection can return them later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.Text;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    public class ConfiguratorCore : IDisposable
    {
        #region ConstantsAndStatics

        /// <summary>
        /// The localized text looked up with this id is used as a format string whose {0} receives
        /// the number of distinct articles without an accessory choice.
        /// </summary>
        public const string UndefinedAccessoryTextId = "MDC.Placeing.UndefinedAccessory";
        public const string UndefinedAccessoriesTextId = "MDC.Placeing.UndefinedAccessories";
        /// <summary>
        /// GetSlotAreas matches these prefixes against the Name attribute of layout elements; an
        /// element qualifies when its name starts with any one of the four.
        /// </summary>
        private const string SlotAreaDefaultName1 = "EM_Slot";
        private const string SlotAreaDefaultName2 = "SFP_Slot";
        private const string SlotAreaDefaultName3 = "IF_IE_Combo_Slot";
        private const string SlotAreaDefaultName4 = "Keyplug_Slot";
        public const string SlotAreaDummy = "Dummy";
        private const string NameAttribute = "Name";
        public const string DifferentAccessoryType = "MDC.ArticleSummary.DifferentAccessoryType";
        /// <summary>
        /// Static, so it is shared by every instance. After the RaisePlaceCatalogItems loop it
        /// holds the accessory type of the last article that reached the lookup, which can still be
        /// a value from an earlier call when no article got that far.
        /// </summary>
        private static string _accessoryType;

        #endregion

        #region Private Vars

        private RuleInfoValueObject _currentRuleInfo;
        private TaskScheduler _currentTaskScheduler;
        /// <summary>
        /// Per-device snapshot of the slot selection, written by SaveLastSlotSelection during
        /// Dispose and read by GetLastSlotSelection.
        /// </summary>
        private Dictionary<Device, IEnumerable<Slot>> _lastSlotSelection;
        private IEnumerable<CatalogItem> _selectedCatalogItems;
        private IEnumerable<Rack> _selectedRacks;
        private IEnumerable<Slot> _selectedSlots;
        /// <summary>
        /// Pending placement request kept while the accessory popups are open.
        /// RaisePlaceCatalogItems sets both fields and clears them only when it can place at once,
        /// so OnPopupClose can replay the same request.
        /// </summary>
        private Dictionary<CatalogItem, int> _tempCatalogItemsAreToBePlaced;
        private IIdentifiable<string> _tempPlacementTarget;

        #endregion

        #region Events

        public event Action<DragAndDropContainer> ActivatedDropTarget;
        public event Action<IEnumerable<IIdentifiable<string>>> MarkFromOutside;
        /// <summary>
        /// Receives the items to place, each with its accessory Mlfbs, count and properties,
        /// together with the target, which is a Slot, Module, Device or null.
        /// </summary>
        public event Action<IEnumerable<PlaceCatalogItemValueObject>, IIdentifiable<string>> PlaceCatalogItems;
        public event Action<RuleInfoValueObject> RuleInfoChanged;
        public event Action<IEnumerable<CatalogItem>> SelectedCatalogItemsChanged;
        public event Action<IEnumerable<Rack>> SelectedRackChanged;
        public event Action<IEnumerable<Slot>> SelectedSlotChanged;

        #endregion

        #region Public Ctor's

        public ConfiguratorCore()
        {
            // Had to be implemented because exception can occur (it can also differ from the used environment) - happens with bubbling up events
            // because of thread switching.
            // If there has not been a catch, the exception handling - event will be executed after startup 
            // and the application goes directly into the shutdown process.
            try
            {
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // constructing thread has no synchronization context. The catch logs that as a
                // warning and leaves the field null, so CurrentScheduler can try again later.
                if (_currentTaskScheduler == null)
                    _currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (Exception ex)
            {
                ServiceHelper.Logger.Warning(
                    new ModularDeviceConfiguratorException(
                        "Error can occur when switching between devices. This occurs particularly when using threads.", ex),
                    this);
            }
            // The fields are always null at this point, so these branches give every selection an
            // empty list instead of null.
            if (_lastSlotSelection == null)
                _lastSlotSelection = new Dictionary<Device, IEnumerable<Slot>>();
            if (_selectedCatalogItems == null)
                _selectedCatalogItems = new List<CatalogItem>();
            if (_selectedSlots == null)
                _selectedSlots = new List<Slot>();
            if (_selectedRacks == null)
                _selectedRacks = new List<Rack>();

            CanSelectNextSlot = true;
        }

        #endregion

        #region Public Properties

        public bool AccessoryChangedByUser { get; set; }
        public bool CanSelectNextSlot { get; set; }
        public Device CurrentDevice { get; set; }

        public RuleInfoValueObject CurrentRuleInfo
        {
            get { return _currentRuleInfo; }
            // Raises RuleInfoChanged on every assignment, including null or an unchanged value;
            // once Dispose has cleared the subscribers, the raise reaches nobody.
            set
            {
                _currentRuleInfo = value;
                RaiseRuleInfoChanged(_currentRuleInfo);
            }
        }

        public TaskScheduler CurrentScheduler
        {
            // Captures the scheduler lazily on the first thread that reads it, which covers a
            // failed attempt in the constructor; the call can still throw if that thread has no
            // synchronization context either.
            get { return _currentTaskScheduler ?? (_currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext()); }
        }

        public bool InformationViewRunning { get; set; }
        public bool InternalCatalogItemSelection { get; set; }
        public bool IsPlaceByCatalog { get; set; }

        public Dictionary<Device, IEnumerable<Slot>> LastSlotSelection
        {
            get { return _lastSlotSelection; }
            private set { _lastSlotSelection = value; }
        }

        public string ModuleNameId { get; set; }

        public IEnumerable<CatalogItem> SelectedCatalogItems
        {
            get { return _selectedCatalogItems; }
            set
            {
                // Null is stored as an empty list, so readers never see null. The change event
                // goes out before the accessory types of the new items are asked to refresh.
                _selectedCatalogItems = value ?? new List<CatalogItem>();
                RaiseSelectedCatalogItemsChanged(_selectedCatalogItems);

                SyncSelectedCatalogItemsWithAccessorySelection();
            }
        }

        public IEnumerable<Rack> SelectedRacks
        {
            get { return _selectedRacks; }
            set
            {
                _selectedRacks = value ?? new List<Rack>();
                // The overload is chosen by parameter type: the Rack overload raises
                // SelectedRackChanged, not SelectedSlotChanged.
                RaiseSelectedSlotChanged(_selectedRacks);
            }
        }

        public IEnumerable<Slot> SelectedSlots
        {
            // Returns a fresh empty list when Dispose has nulled the field.
            get { return _selectedSlots ?? new List<Slot>(); }
            set
            {
                // Must run before the field is overwritten, because it compares the previous
                // selection with the incoming one.
                DefineAccessoryChangedByUserStatus(_selectedSlots, value);

                _selectedSlots = value ?? new List<Slot>();
                RaiseSelectedSlotChanged(_selectedSlots);
            }
        }

        /// <summary>
        /// Diese Methode setzt AccessoryChangedByUser auf false, sobald sich die SelectedSlots ändern.
        /// Um zu vermeiden dass vorgeschlagene Zubehöre bei erneuter Selektion der gleichen Slots persistent sind,
        /// kommt diese Anpassung (zeitlich) erst wirksam, wenn die Elemente des Pickpoints platziert wurden. Deshalb
        /// wird hier zuvor geprüft, ob sich die geändern SelectedSlots wirklich von vorher unterscheiden.
        /// </summary>
        private void DefineAccessoryChangedByUserStatus(IEnumerable<Slot> oldSlots, IEnumerable<Slot> newSlots)
        {
            if (newSlots == null)
                newSlots = new List<Slot>();
            // A slot present in both selections keeps the flag. For example, old {A, B} and new
            // {B, C} share B and leave AccessoryChangedByUser unchanged, while old {A} with new
            // {C} or with an empty selection resets it to false. Slots are compared with their
            // default equality.
            if (oldSlots.Intersect(newSlots).ToList().Any())
                return;

            AccessoryChangedByUser = false;
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            // Subscribers are dropped first, so the null assignments below raise no events to
            // views.
            DisposeEvents();
            // Must run while _selectedSlots still holds the current selection, since it reads
            // SelectedSlots; after the next lines it would only see an empty list.
            SaveLastSlotSelection();

            _selectedCatalogItems = null;
            _tempCatalogItemsAreToBePlaced = null;
            _tempPlacementTarget = null;
            _selectedSlots = null;
            _selectedRacks = null;
            // Goes through the setter, which replaces null with an empty list; the refresh that
            // follows then passes an empty Mlfb array to the accessory service.
            SelectedCatalogItems = null; //does thereafter no more refresh and no more event executes etc.
            CurrentRuleInfo = null;
        }

        private void DisposeEvents()
        {
            SelectedCatalogItemsChanged = null;
            SelectedSlotChanged = null;
            PlaceCatalogItems = null;
            RuleInfoChanged = null;
            ActivatedDropTarget = null;
            MarkFromOutside = null;
        }

        /// <summary>
        /// Returns the cached choice for the type. With createIfEmpty and no usable cached choice,
        /// it returns a new empty choice registered with the accessory service; without
        /// createIfEmpty the result can be null.
        /// </summary>
        public AccessoriesSelectionItem GetAccessoriesSelection(string accessoryType, bool createIfEmpty = false)
        {
            if (string.IsNullOrEmpty(accessoryType))
            {
                throw new ModularDeviceConfiguratorException("accessorie selection could not found", new ArgumentNullException("accessoryType"));
            }

            var accessoriesSelectionItem = ServiceHelper.AccessoryTypeService.GetExistingAccessoryChoice(accessoryType);

            // Types flagged DontCacheAccessoriesSelection ignore any cached choice, so with
            // createIfEmpty each call creates and registers a new one.
            if (ServiceHelper.ProductService.GetPropertyValueById(accessoryType, "DontCacheAccessoriesSelection", false).AsBool())
                accessoriesSelectionItem = null;
            if (accessoriesSelectionItem == null && createIfEmpty)
            {
                accessoriesSelectionItem = new AccessoriesSelectionItem(accessoryType);
                ServiceHelper.AccessoryTypeService.AddAccessoriesSelection(accessoriesSelectionItem);
            }
            return accessoriesSelectionItem;
        }

        /// <summary>
        /// Returns an empty list rather than null for a null device or a device with no stored
        /// selection.
        /// </summary>
        public IEnumerable<Slot> GetLastSlotSelection(Device device)
        {
            if (null == device)
                return new List<Slot>();

            if (LastSlotSelection == null)
                LastSlotSelection = new Dictionary<Device, IEnumerable<Slot>>();

            IEnumerable<Slot> lastSlotSelection = LastSlotSelection.GetKeyValue(device);

            return lastSlotSelection ?? new List<Slot>();
        }

        /// <summary>
        /// The query is deferred and walks the XML tree each time the result is enumerated.
        /// Name="SFP_Slot_3" matches, while Name="Dummy" or an element without Name does not.
        /// Descendants excludes rootElement itself, so the root is never returned.
        /// </summary>
        public IEnumerable<XElement> GetSlotAreas(XElement rootElement)
        {
            return rootElement.Descendants().Where(item => null != item.Attribute(NameAttribute))
                .Select(element => new {element, attribute = element.Attribute(NameAttribute)})
                    .Where(a => null != a.attribute && (a.attribute.Value.StartsWith(SlotAreaDefaultName1) || a.attribute.Value.StartsWith(SlotAreaDefaultName1) ||
                    a.attribute.Value.StartsWith(SlotAreaDefaultName2) ||
                    a.attribute.Value.StartsWith(SlotAreaDefaultName3) ||
                    a.attribute.Value.StartsWith(SlotAreaDefaultName4)))
                        .Select(a => a.element);
        }

        /// <summary>
        /// Handles ConfiguratorLayoutHelper.CloseInfoPopup. Each handled popup type unsubscribes
        /// it, so one subscription serves one popup close; closes of other popup types leave it
        /// subscribed.
        /// </summary>
        private void OnPopupClose(PopupTypes popupType, object additionalInfos)
        {
            switch (popupType)
            {
                case PopupTypes.AccessoriesChooser:
                    ConfiguratorLayoutHelper.CloseInfoPopup -= OnPopupClose;

                    // A null or empty result means the chooser was closed without a choice, and
                    // the pending request stays unplaced. Otherwise the whole pending dictionary
                    // is replayed through the public overload, which checks every item again and
                    // reopens the info popup if one still has no choice.
                    if (string.IsNullOrEmpty(additionalInfos != null ? additionalInfos.ToString() : null))
                        return;

                    // Umplatzieren von CatalogItems und Unterstützung der Zubehörauswahl
                    RaisePlaceCatalogItems(_tempCatalogItemsAreToBePlaced, _tempPlacementTarget);

                    break;
                case PopupTypes.PreAccessoriesInfo:
                    ConfiguratorLayoutHelper.CloseInfoPopup -= OnPopupClose;

                    // Expects the two-element payload sent by OpenPlaceCatalogItemInfoPopup: the
                    // message at index 0 and the first undefined catalog item at index 1. Any
                    // other shape ends the flow with the request still pending.
                    var additionalObjs = additionalInfos as object[];
                    if (null == additionalObjs || 2 != additionalObjs.Length)
                        return;

                    var catalogItem = additionalObjs[1] as CatalogItem;
                    if (null == catalogItem)
                        return;

                    // Re-subscribe before opening, so that closing the chooser opened just below,
                    // even synchronously, reaches the AccessoriesChooser branch.
                    ConfiguratorLayoutHelper.CloseInfoPopup += OnPopupClose;
                    ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.AccessoriesChooser, PopupAreas.Full,
                        new List<CatalogItem> { catalogItem });
                    break;
            }
        }

        /// <summary>
        /// Opens the popup only for a non-empty list. For three undefined articles, 3 fills the {0}
        /// of the localized text, and only the first item is passed on to the chooser that follows.
        /// </summary>
        private void OpenPlaceCatalogItemInfoPopup(IEnumerable<CatalogItem> undefinedCatalogItem,
            string undefinedAccessoryTextId)
        {
            List<CatalogItem> nonBLocksItems = undefinedCatalogItem.ToList();
            if (!nonBLocksItems.Any())
                return;

            string itemCountMessage = string.Format(ServiceHelper.LocaleText.GetText(undefinedAccessoryTextId),
                nonBLocksItems.Count);

            // Subscribing before raising lets OnPopupClose see the close even if the popup closes
            // synchronously.
            ConfiguratorLayoutHelper.CloseInfoPopup += OnPopupClose;
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.PreAccessoriesInfo, PopupAreas.Center,
                new object[] { itemCountMessage, nonBLocksItems.FirstOrDefault() });
        }

        /// <summary>
        /// Invokes subscribers synchronously on the calling thread; a null container is ignored.
        /// </summary>
        public void RaiseActivatedDropTargetAsync(DragAndDropContainer container)
        {
            if (container == null)
                return;

            ActivatedDropTarget?.Invoke(container);
        }

        /// <summary>
        /// Null is replaced with an empty list, so subscribers always receive a collection.
        /// </summary>
        public void RaiseMarkIdentifiables(IEnumerable<IIdentifiable<string>> identifiables)
        {
            if (identifiables == null)
                identifiables = new List<IIdentifiable<string>>();

            MarkFromOutside?.Invoke(identifiables);
        }

        /// <summary>
        /// The dictionary maps each catalog item to the number of copies to place.
        /// </summary>
        public void RaisePlaceCatalogItems(Dictionary<CatalogItem, int> catalogItemsAreToBePlaced,
            IIdentifiable<string> placementTarget = null)
        {
            //nothing to do - exit command
            if (catalogItemsAreToBePlaced == null || !catalogItemsAreToBePlaced.Any())
                return;

            //check if placement target is supported
            if (!(placementTarget is Slot || placementTarget is Module || placementTarget is Device || placementTarget == null))
                return;

            // Stored before any popup can open, so OnPopupClose can replay this exact request.
            _tempPlacementTarget = placementTarget;
            _tempCatalogItemsAreToBePlaced = catalogItemsAreToBePlaced;
            #region Handling of undefined accessories

            var undefinedCatalogItems = new List<CatalogItem>();
            var catalogItemsWithAccessoriesSelection = new List<PlaceCatalogItemValueObject>();

            foreach (var keyValue in catalogItemsAreToBePlaced)
            {
                int count = keyValue.Value;
                // Zero counts are skipped; negative counts are not filtered and pass through
                // unchanged.
                if (count == 0)
                    continue;

                var catalogItem = keyValue.Key;
                if (null == catalogItem || !catalogItem.IsArticle)
                    continue;

                // A product-level UserSelectorAccessoryChooser property takes precedence; the
                // first type reported by the accessory service is used only when that property
                // yields null or an empty string.
                _accessoryType = ServiceHelper.ProductService.GetPropertyValueById(catalogItem.Mlfb, "UserSelectorAccessoryChooser", false)
                        .AsString(null, false);

                if (string.IsNullOrEmpty(_accessoryType))
                    _accessoryType = ServiceHelper.AccessoryTypeService.GetAccessoriesTypes(new[] { catalogItem.Mlfb }).FirstOrDefault();

                // Articles with no accessory type are placed directly, with empty accessory lists
                // and properties.
                if (string.IsNullOrEmpty(_accessoryType))
                {
                    catalogItemsWithAccessoriesSelection.Add(new PlaceCatalogItemValueObject(catalogItem, new List<string>(), count, new Dictionary<string, string>()));
                    continue;
                }

                // Blocks the calling thread, polling every 20 ms, until InformationViewRunning
                // becomes false.
                while (InformationViewRunning)
                    Thread.Sleep(20);

                // An existing choice supplies the accessory Mlfbs and properties; a missing choice
                // marks the article as undefined.
                AccessoriesSelectionItem accessoriesSelection = ServiceHelper.AccessoryTypeService.GetExistingAccessoryChoice(_accessoryType);
                if (accessoriesSelection == null)
                {
                    undefinedCatalogItems.Add(catalogItem);
                }
                else
                {
                    catalogItemsWithAccessoriesSelection.Add(
                        new PlaceCatalogItemValueObject(catalogItem, accessoriesSelection.AccessoryMlfbs, count, accessoriesSelection.Properties)
                        {
                            AccessoriesSelection = accessoriesSelection
                        });
                }
            }

            undefinedCatalogItems = undefinedCatalogItems.Distinct().ToList();
            int length = undefinedCatalogItems.Count;
            // Items are placed only when no article lacks a choice. Otherwise nothing from this
            // call is placed yet, including articles that already have a choice, and the whole
            // request waits for the popup flow.
            if (length == 0)
            {
                // Checks only the static _accessoryType left by the loop, which is the last type
                // looked up. When that type is flagged DontCacheAccessoriesSelection, its choice
                // is removed, so the next placement asks the user again.
                if (_accessoryType != null && ServiceHelper.ProductService.GetPropertyValueById(_accessoryType, "DontCacheAccessoriesSelection", false).AsBool())
                    ServiceHelper.AccessoryTypeService.RemoveAccessoriesChoice(_accessoryType);

                RaisePlaceCatalogItems(catalogItemsWithAccessoriesSelection, _tempPlacementTarget);

                // With the request cleared, a later replay from OnPopupClose passes null and
                // returns at the first check.
                _tempCatalogItemsAreToBePlaced = null;
                _tempPlacementTarget = null;

                return;
            }

            OpenPlaceCatalogItemInfoPopup(undefinedCatalogItems, UndefinedAccessoryTextId);
            #endregion
        }

        /// <summary>
        /// Chosen by argument type, this overload only forwards the resolved list and the target to
        /// PlaceCatalogItems subscribers.
        /// </summary>
        private void RaisePlaceCatalogItems(IEnumerable<PlaceCatalogItemValueObject> placeCatalogItems, IIdentifiable<string> placementTarget)
        {
            PlaceCatalogItems?.Invoke(placeCatalogItems, placementTarget);
        }

        private void RaiseRuleInfoChanged(RuleInfoValueObject ruleInfo)
        {
            RuleInfoChanged?.Invoke(ruleInfo);
        }

        private void RaiseSelectedCatalogItemsChanged(IEnumerable<CatalogItem> catalogItems)
        {
            SelectedCatalogItemsChanged?.Invoke(catalogItems);
        }

        private void RaiseSelectedSlotChanged(IEnumerable<Slot> slots)
        {
            SelectedSlotChanged?.Invoke(slots);
        }

        private void RaiseSelectedSlotChanged(IEnumerable<Rack> racks)
        {
            SelectedRackChanged?.Invoke(racks);
        }

        /// <summary>
        /// Only the first article is replugged, and a null target or an empty sequence does
        /// nothing. The command runs through CompositeCommand.Execute with a null parameter.
        /// </summary>
        public void ReplugArticles(IIdentifiable<string> replugTarget, IEnumerable<Article> replugArticles)
        {
            if (null == replugTarget)
                return;

            var article = replugArticles.FirstOrDefault();
            if (null == article)
                return;
            var cmd = new ReplugArticleCommand{Article = article, Target = replugTarget};
            ((CompositeCommand)cmd).Execute(null);
        }

        private void SaveLastSlotSelection()
        {
            if (null == CurrentDevice)
                return;

            if (LastSlotSelection == null)
                LastSlotSelection = new Dictionary<Device, IEnumerable<Slot>>();

            // Removing the entry first lets an empty selection erase the device's old snapshot. A
            // non-empty selection is stored as a new list, so later changes to the selection
            // source do not alter it.
            LastSlotSelection.Remove(CurrentDevice);
            if (SelectedSlots != null && SelectedSlots.Any())
                LastSlotSelection.SetKeyValue(CurrentDevice, SelectedSlots.ToList());
        }

        private void SyncSelectedCatalogItemsWithAccessorySelection()
        {
            var mlfbs = SelectedCatalogItems.Where(item => item.IsArticle).Select(item => item.Mlfb).ToArray();

            // Each accessory type of the selected articles is refreshed once, and only if the
            // service already holds a selection for it. For example, two articles sharing type T
            // cause a single update for T.
            var accessoryTypes = ServiceHelper.AccessoryTypeService.GetAccessoriesTypes(mlfbs).Distinct().Where(accessoriesType => ServiceHelper.AccessoryTypeService.HasAccessoriesSelection(accessoriesType));
            foreach (var accessoriesType in accessoryTypes)
            {
                ServiceHelper.AccessoryTypeService.RaiseAccessoriesSelectionUpdated(accessoriesType);
            }
        }

        public void TryChangeAccessories(List<Article> articles)
        {
            var slots = new List<Slot>();
            var accessoiresTypes = new List<string>();
            // Only modules among the articles are considered; other article kinds are ignored.
            foreach (Module module in articles.OfType<Module>())
            {
                Slot slot = ArticleHelper.GetSlot(ServiceHelper.SolutionGraph, module);
                if (ServiceHelper.AccessoryTypeService.HasAccessoriesType(ServiceHelper.SolutionGraph, module.Mlfb, slot))
                    slots.Add(slot);
                // Each module adds its first accessory type, or null if it has none, even when its
                // slot was not added.
                accessoiresTypes.Add(ServiceHelper.AccessoryTypeService.GetAccessoriesTypes(new[] { module.Mlfb })
                    .FirstOrDefault());
            }

            // The modules must share exactly one accessory type. Types X and Y, or X and null
            // (null counts as a value), show the different-type info. So does a list with no
            // modules, because zero distinct types is not one.
            if (accessoiresTypes.Distinct().Count() != 1)
            {
                var text = ServiceHelper.LocaleText.GetText(DifferentAccessoryType);
                ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.SimpleInfo, PopupAreas.Center, new object[] { text });
                return;
            }

            // Null slots are dropped, and slots with the same Id collapse into one.
            slots = slots.Where(slot => null != slot).DistinctBy(slot => slot.Id).ToList();

            if (!slots.Any())
                return;

            // The setter raises SelectedSlotChanged and resets AccessoryChangedByUser when none of
            // these slots was selected before. The chooser then opens for the current
            // SelectedCatalogItems, without OnPopupClose subscribed.
            SelectedSlots = slots;
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.AccessoriesChooser, PopupAreas.Full, SelectedCatalogItems);
        }

        #endregion
    }
}
