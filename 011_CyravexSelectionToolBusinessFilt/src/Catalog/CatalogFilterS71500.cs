/*
 * Filters a catalog list down to what may be offered for one slot of a device's rack.
 * GetFilterItems walks the list once: accessories pass straight through, and other items are first
 * matched to the slot's rack position (0 power module, 1 power supply, 2 CPU, anything else the
 * general modules). Articles then face configuration-control, failsafe, environment and
 * temperature checks, while folders stay only if they still have valid children under each check.
 * Whatever survives passes through the motion filter before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Filters.Helper;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
	internal class CatalogFilterS71500 : ICatalogFilter
	{
		/// <summary>
		/// Text ids set on disabled items: the first when the device is Standard, the second for
		/// any other failsafe setting.
		/// </summary>
		private const string CatalogDisabledTextIdS71500Failsafe = "CatalogDisabled.S7_1500.FailsafeModules";
		private const string CatalogDisabledTextIdS71500Standard = "CatalogDisabled.S7_1500.Standard";

		private const string Accessories = "Accessories_Folder";
		private const string Cpu = "CpuModules";
		private const string PowerModule = "Catalog_PowerModules";
		private const string PowerSupply = "Catalog_PowerSupplies";


		/// <summary>
		/// Fixed rack positions that pick the switch branch in GetFilterItems; any other position
		/// falls to the default branch.
		/// </summary>
		private const int PowerModuleSlotPositionInRack = 0;
		private const int PowerSupplySlotPositionInRack = 1;
		private const int CpuModuleSlotPositionInRack = 2;

		#region filter methods

		/// <summary>
		/// Always returns true, so an item is never dropped here; instead a mismatch sets IsEnabled
		/// to false with a text id, and the item stays listed but disabled.
		/// </summary>
		private static bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IProductService productService)
		{
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			if (productService == null)
			{
				throw new ArgumentNullException("productService");
			}

			if (null == catalogItem)
			{
				throw new ArgumentNullException("catalogItem");
			}

			// A missing or empty Failsafe property counts as "Standard".
			string failsafe = device.GetProperty("Failsafe")?.ToString();

			if (string.IsNullOrEmpty(failsafe))
			{
				failsafe = "Standard";
			}

			// Items without an article number, such as folders, are left enabled.
			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			// With a Standard device, non-failsafe items and failsafe CPUs stay enabled. With
			// StandardAndFailsafe, failsafe CPUs and every non-CPU item stay enabled. For example,
			// groups {Failsafe, IO} on a Standard device match none of the four cases and are
			// disabled. Any other setting disables every item that has an article number.
			List<string> articleGroupNames = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();
			if (failsafe == "Standard" && !articleGroupNames.Contains("Failsafe"))
			{
				return true;
			}

			if (failsafe == "Standard" && articleGroupNames.Contains("Failsafe") && articleGroupNames.Contains("Cpu"))
			{
				return true;
			}

			if (failsafe == "StandardAndFailsafe" && articleGroupNames.Contains("Failsafe") && articleGroupNames.Contains("Cpu"))
			{
				return true;
			}

			if (failsafe == "StandardAndFailsafe" && !articleGroupNames.Contains("Cpu"))
			{
				return true;
			}

			catalogItem.IsEnabled = false;
			catalogItem.IsEnabledTextId = failsafe == "Standard" ? CatalogDisabledTextIdS71500Failsafe : CatalogDisabledTextIdS71500Standard;
			return true;
		}

		private static bool CheckCatalogItemsForSmartFilter(CatalogItem catalogItem)
		{
			return "OpenSmartFilterCommand" == catalogItem.Id;
		}

		/// <summary>
		/// Passes only items that the helper matches to the power module id. Items with an empty
		/// article number pass, and articles in the PowerSupply group are excluded.
		/// </summary>
		private static bool FilterCatalogModuleForPowerModule(CatalogItem catalogItem, IProductService productService)
		{
			if (string.IsNullOrEmpty(catalogItem?.Id))
			{
				return false;
			}

			if (!CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerModule))
			{
				return false;
			}

			// Trigger for adding module even if Mlfb is empty
			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "PowerSupply");
		}

		/// <summary>
		/// Mirror of the power module filter: needs the power supply id match and excludes articles
		/// in the "Powermodule" group.
		/// </summary>
		private static bool FilterCatalogModuleForPowerSupplies(CatalogItem catalogItem, IProductService productService)
		{
			if (string.IsNullOrEmpty(catalogItem?.Id))
			{
				return false;
			}

			if (!CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerSupply))
			{
				return false;
			}

			// Trigger for adding module even if Mlfb is empty
			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Powermodule");
		}

		#endregion

		#region Catalog Methods

		/// <summary>
		/// Returns a new list; the items themselves may come back with IsEnabled changed by the
		/// failsafe check.
		/// </summary>
		public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem, IEnumerable<CatalogItem> catalogList, IProductService productService)
		{
			var filterCatalogList = new List<CatalogItem>();
			catalogList = catalogList.ToList();
			foreach (var catalogPart in catalogList)
			{
				// Accessories, or items directly under the accessories folder, skip every later
				// check except the final motion filter.
				if (CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, Accessories) ||
				    CatalogFilterHelper.CheckCatalogItemsForId(catalogPart.ParentCatalogItem, Accessories))
				{
					filterCatalogList.Add(catalogPart);
					continue;
				}

				// Outside the fixed power module, power supply and CPU positions, an empty
				// predecessor slot skips the item, so only accessories, wherever they come in the
				// list, are offered.
				if (CatalogFilterHelper.PredecessorSlotIsEmpty(slot, solutionGraph) &&
				    slot.SlotPositionInRack != PowerModuleSlotPositionInRack &&
				    slot.SlotPositionInRack != PowerSupplySlotPositionInRack &&
				    slot.SlotPositionInRack != CpuModuleSlotPositionInRack)
				{
					continue;
				}

				switch (slot.SlotPositionInRack)
				{
					case PowerModuleSlotPositionInRack:
						// At position 0, folders other than the power module folder are dropped;
						// articles then still need the power module id match.
						if (!catalogPart.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, PowerModule))
						{
							continue;
						}

						if (!FilterCatalogModuleForPowerModule(catalogPart, productService))
						{
							continue;
						}

						break;

					case PowerSupplySlotPositionInRack:
						if (!catalogPart.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, PowerSupply))
						{
							continue;
						}

						if (!FilterCatalogModuleForPowerSupplies(catalogPart, productService))
						{
							continue;
						}

						break;

					case CpuModuleSlotPositionInRack:
						if (!catalogPart.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, Cpu))
						{
							continue;
						}

						break;

					default:
						// Since && binds tighter than ||, an item is dropped when it is a CPU or
						// power module folder, has one fixed article number, or sits under the
						// power module folder and fails the power supply filter.
						if (!catalogPart.IsArticle && CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, Cpu) ||
						    !catalogPart.IsArticle && CatalogFilterHelper.CheckCatalogItemsForId(catalogPart, PowerModule) ||
						    catalogPart.Mlfb == "6ES7505-0RB00-0AB0" ||
						    CatalogFilterHelper.CheckCatalogItemsForId(catalogPart.ParentCatalogItem, PowerModule) && !FilterCatalogModuleForPowerSupplies(catalogPart, productService))
						{
							continue;
						}

						break;
				}

				if (catalogPart.IsArticle && !CatalogFilterHelper.CheckCatalogItemForConfigurationControlSupport(device, catalogPart, productService))
				{
					continue;
				}

				// Never skips an item, because CheckArticleFailsafe always returns true; it only
				// marks mismatches disabled.
				if (catalogPart.IsArticle && !CheckArticleFailsafe(device, catalogPart, productService))
				{
					continue;
				}

				if (!catalogPart.IsArticle)
				{
					// Each folder check below is a separate call, so a folder is kept when some
					// child passes each condition, not necessarily the same child for all.
					if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogPart, device, solutionGraph, slot, productService,
						    item =>
						    CheckArticleFailsafe(device, item, productService)))
					{
						continue;
					}
				}

				if (catalogPart.IsArticle && !FilterHelperSiplus.CheckArticleEnvironment(device, catalogPart, productService))
				{
					continue;
				}

				if (catalogPart.IsArticle && !FilterHelperSiplus.CheckArticleTemperature(device, catalogPart, productService))
				{
					continue;
				}

				if (!catalogPart.IsArticle && CheckCatalogItemsForSmartFilter(catalogPart))
				{
					// The smart filter entry survives only if a sibling passes both the
					// environment and the temperature check together.
					if (!CatalogFilterHelper.HasSiblingItems(catalogPart, device, productService,
						item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService) && FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
					{
						continue;
					}
				}

				if (!catalogPart.IsArticle)
				{
					if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogPart, device, solutionGraph, slot, productService,
						item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService)))
					{
						continue;
					}
				}

				if (!catalogPart.IsArticle)
				{
					if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogPart, device, solutionGraph, slot, productService,
						item => FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
					{
						continue;
					}
				}

				if (!catalogPart.IsArticle)
				{
					// A predicate that accepts everything leaves only the helper's own slot and
					// device checks deciding whether the folder has usable children.
					if (!CatalogFilterHelper.HasCatalogFolderValidChildren(catalogPart, device, solutionGraph, slot, productService,
						item => true))
					{
						continue;
					}
				}

				filterCatalogList.Add(catalogPart);
			}

			// Runs over the whole result, accessories included, so it can still remove or change
			// items added above.
			filterCatalogList = FilterHelperMotion.ApplyMotionFiter(filterCatalogList, productService, solutionGraph, device);
			return filterCatalogList;
		}

		#endregion
	}
}
