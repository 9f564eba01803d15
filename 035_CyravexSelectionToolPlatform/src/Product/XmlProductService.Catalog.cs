using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter;
using Cyravex.SelectionTool.Business.Filters.Catalog;

namespace Cyravex.SelectionTool.Platform.Product
{
    /// <summary>
    /// The catalogue tree and the racks and slots of the product service.
    /// </summary>
    public partial class XmlProductService
    {
        #region Catalogue

        /// <summary>
        /// The catalogue items one level below the parent in the catalogue of the device type, in
        /// the current culture.
        /// </summary>
        public IEnumerable<CatalogItem> GetCatalog(string deviceTypeId, CatalogItem parentCatalogItem)
        {
            return _databaseService.GetCatalogItems(deviceTypeId, parentCatalogItem, CultureInfo.CurrentUICulture).ToList();
        }

        public CatalogItem GetCatalogParent(CatalogItem source, Func<CatalogItem, bool> predicate)
        {
            var parent = source?.ParentCatalogItem;
            while (parent != null && !predicate(parent))
            {
                parent = parent.ParentCatalogItem;
            }

            return parent;
        }

        /// <summary>
        /// The item one level above the position ("1.2.3" gives "1.2"); null at the top level.
        /// </summary>
        public CatalogItem GetCatalogParent(string position, string device)
        {
            var lastDot = position.LastIndexOf('.');
            return lastDot < 0 ? null : _databaseService.GetSingleCatalogItem(position.Substring(0, lastDot), device);
        }

        public string GetCatalogPosition(string catalogItemId, string device)
        {
            return _databaseService.GetCatalogItemPosition(catalogItemId, device);
        }

        /// <summary>
        /// How the device type's catalogue is offered ("Fix", "NonFix"), its property CatalogType.
        /// </summary>
        public string GetCatalogType(string deviceTypeId)
        {
            return GetArticlePropertyValue(deviceTypeId, "CatalogType").AsString();
        }

        public string GetDeviceCatalogPosition(string deviceTypeId)
        {
            return _databaseService.GetCatalogItemPosition(deviceTypeId, deviceTypeId);
        }

        /// <summary>
        /// The accessory catalogue below the parent, narrowed by the accessory filter of the
        /// device type.
        /// </summary>
        public IEnumerable<CatalogItem> GetFilteredAccessoryCatalogItems(ISolutionGraph solutionGraph, Device device, string catalogId, CatalogItem parent, CultureInfo culture)
        {
            var items = _databaseService.GetCatalogItems(catalogId, parent, culture).ToList();
            return AccessoryCatalogFilterFactory.GetCatalogFilter(this, solutionGraph, device).GetFilteredItems(parent, items).ToList();
        }

        /// <summary>
        /// The catalogue below the parent that can be plugged into the slot: articles the slot
        /// takes, folders holding such articles and the command rows (no slot's article), narrowed
        /// by the catalogue filter of the device type. Without a slot every item counts.
        /// </summary>
        public IEnumerable<CatalogItem> GetFilteredItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem)
        {
            var catalogDevice = parentCatalogItem.Source ?? device.DeviceTypeId;
            var slotMlfbs = slot == null ? null : new HashSet<string>(_databaseService.GetSlotAssignment(slot.SlotTypeId));
            var items = _databaseService.GetCatalogItems(catalogDevice, parentCatalogItem, CultureInfo.CurrentUICulture)
                                        .Where(item => slotMlfbs == null || item.IsCommand || FitsSlot(catalogDevice, item, slotMlfbs)).ToList();

            return CatalogFilterFactory.GetCatalogFilter(device.DeviceTypeId).GetFilterItems(slot, device, solutionGraph, parentCatalogItem, items, this).ToList();
        }

        private bool FitsSlot(string catalogDevice, CatalogItem item, ISet<string> slotMlfbs)
        {
            if (item.IsArticle)
            {
                return slotMlfbs.Contains(item.Mlfb);
            }

            return _databaseService.GetCatalogItems(catalogDevice, item, CultureInfo.CurrentUICulture).Any(child => FitsSlot(catalogDevice, child, slotMlfbs));
        }

        public List<string> GetSearchCatalogItemResult(string deviceTypeId, string text, CultureInfo culture)
        {
            return _databaseService.SearchInCatalog(deviceTypeId, text, culture, false);
        }

        public bool HasChildren(CatalogItem catalogItem, Func<CatalogItem, bool> predicate)
        {
            return GetCatalog(catalogItem.Source, catalogItem).Any(predicate);
        }

        public bool HasChildren(string deviceTypeId, string catalogPosition)
        {
            return _databaseService.HasChilds(deviceTypeId, catalogPosition);
        }

        /// <summary>
        /// Whether the item at the position among the given items (searched through their
        /// children) has children; false when no given item stands there.
        /// </summary>
        public bool HasChildren(string deviceTypeId, IEnumerable<CatalogItem> catalogItems, string catalogPosition)
        {
            var item = FindCatalogItem(catalogItems, catalogItem => catalogItem.Position == catalogPosition);
            return item != null && (item.Children.Any() || _databaseService.HasChilds(deviceTypeId, catalogPosition));
        }

        private static CatalogItem FindCatalogItem(IEnumerable<CatalogItem> catalogItems, Func<CatalogItem, bool> predicate)
        {
            foreach (var catalogItem in catalogItems)
            {
                var found = predicate(catalogItem) ? catalogItem : FindCatalogItem(catalogItem.Children, predicate);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the catalogue below the given item for the child id. Among several hits the
        /// one below the preferred device family wins, else the first; null when there is none.
        /// </summary>
        public CatalogItem TryFindCatalogItem(string childId, string preferedDeviceFamily, CatalogItem catalog)
        {
            var hits = new List<CatalogItem>();
            CollectCatalogItems(catalog, childId, hits);
            return hits.FirstOrDefault(hit => GetCatalogParent(hit, parent => parent.Id == preferedDeviceFamily) != null) ?? hits.FirstOrDefault();
        }

        private void CollectCatalogItems(CatalogItem parent, string id, ICollection<CatalogItem> hits)
        {
            var children = parent.Children.Any() || string.IsNullOrEmpty(parent.Source) ? parent.Children : GetCatalog(parent.Source, parent);
            foreach (var child in children)
            {
                child.ParentCatalogItem = child.ParentCatalogItem ?? parent;
                if (child.Id == id)
                {
                    hits.Add(child);
                }

                CollectCatalogItems(child, id, hits);
            }
        }

        #endregion

        #region Racks and slots

        /// <summary>
        /// Whether the slot takes the article; a slot being selected anew must also be enabled.
        /// </summary>
        public bool AllowToSelectSlot(Slot slot, string mlfb, bool currentSelectionStatus, string deviceTypeId, ISolutionGraph graph)
        {
            if (slot == null || (currentSelectionStatus && !slot.IsEnabled))
            {
                return false;
            }

            return _databaseService.GetSlotAssignment(slot.SlotTypeId).Contains(mlfb);
        }

        public Dictionary<string, string> GetPossibleRacksForMlfbWithDeviceType(string mlfb, string deviceType = null)
        {
            return _databaseService.GetRacksForMlfb(mlfb, deviceType);
        }

        public IEnumerable<SlotType> GetSlotAssignment(string articleMlfb)
        {
            return _databaseService.GetSlotAssignmentByMlfb(articleMlfb);
        }

        public SlotInfo GetSlotInfo(int slotId)
        {
            return _databaseService.GetSlotInfo(slotId);
        }

        public IEnumerable<SlotType> GetSlotTypes(string mlfb, string deviceTypeId, string rackType = null)
        {
            return _databaseService.GetSlotTypes(mlfb, deviceTypeId, rackType);
        }

        public bool HasRackInformation(string mlfb, string deviceType)
        {
            return _databaseService.HasSlotTypes(mlfb, deviceType);
        }

        #endregion
    }
}
