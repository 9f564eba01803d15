/*
 * Narrows the catalog list offered for one rack slot according to the slot's position. Accessory
 * items, and items whose parent is the accessory folder, always pass. Positions 0, 1 and 2 take
 * power module, power supply and interface module items. Higher positions drop those items, and
 * they also drop power supply items when the device's first interface module is in group Profibus.
 * Survivors then run a chain of checks: the failsafe and basic interface module checks only
 * disable articles, while the SIPLUS environment, temperature and folder-child checks remove
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Filters.Helper;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
	internal class CatalogFilterEt200Mp : ICatalogFilter
	{
		/// <summary>
		/// Text ids put on articles that CheckArticleFailsafe and CheckSupportForBasicIm disable.
		/// </summary>
		private const string CatalogDisabledTextIdEt200MpFailsafe = "CatalogDisabled.ET200_MP.FailsafeModules";

		private const string CatalogDisabledTextIdEt200MpStandard = "CatalogDisabled.ET200_MP.Standard";

		private const string CatalogDisabledTextIdEt200MpNotForBasicIm = "CatalogDisabled.ET200_MP.NotForBasicIm";

		private const string Accessories = "Accessories_Folder";

		private const string InterfaceModule = "Interfacemodules";

		private const string PowerModule = "Catalog_PowerModules";

		private const string PowerSupply = "Catalog_PowerSupplies";

		/// <summary>
		/// Rack positions of the three fixed modules; every other position falls to the default
		/// case in GetFilterItems.
		/// </summary>
		private const int PowerModuleSlotPositionInRack = 0;

		private const int PowerSupplySlotPositionInRack = 1;

		private const int InterfaceModuleSlotPositionInRack = 2;

		/// <summary>
		/// Throws on a null device, service or item, and otherwise always returns true, only
		/// setting IsEnabled to false. A missing or empty Failsafe property counts as "Standard".
		/// Example: with setting "Standard" and groups {Failsafe}, the article is neither ImBasic
		/// nor under "StandardAndFailsafe", so it gets the failsafe text. With groups {ImBasic,
		/// Failsafe}, or an ImBasic article under "StandardAndFailsafe", it gets the Standard text.
		/// </summary>
		private bool CheckArticleFailsafe(Device device, CatalogItem catalogItem, IProductService productService)
		{
			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			if (null == productService)
			{
				throw new ArgumentNullException("productService");
			}

			if (null == catalogItem)
			{
				throw new ArgumentNullException("catalogItem");
			}

			var deviceFailsafeSetting = device.GetProperty("Failsafe")?.ToString();

			if (string.IsNullOrEmpty(deviceFailsafeSetting))
			{
				deviceFailsafeSetting = "Standard";
			}

			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			var productArticleGroups = productService.GetArticleGroupNames(catalogItem.Mlfb).ToList();

			if (deviceFailsafeSetting == "Standard" && !productArticleGroups.Contains("Failsafe"))
			{
				return true;
			}

			if (productArticleGroups.Contains("ImBasic"))
			{
				catalogItem.IsEnabled = false;
				catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200MpStandard;
				return true;
			}

			if (deviceFailsafeSetting == "StandardAndFailsafe")
			{
				return true;
			}

			// Blocks ordering of failsafe modules
			catalogItem.IsEnabled = false;
			catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200MpFailsafe;
			return true;
		}

		/// <summary>
		/// Matches the single smart filter entry by Id; GetFilterItems keeps it only while a
		/// sibling passes the SIPLUS checks.
		/// </summary>
		private static bool CheckCatalogItemsForSmartFilter(CatalogItem catalogItem)
		{
			return "OpenSmartFilterCommand" == catalogItem.Id;
		}

		/// <summary>
		/// Always returns true after the null checks. An article in group
		/// NotForBasicInterfaceModule is disabled when the Mp Helper reports a basic interface
		/// module on the device; folders with no Mlfb are untouched.
		/// </summary>
		private bool CheckSupportForBasicIm(IProductService productService, ISolutionGraph solutionGraph, Device device, CatalogItem catalogItem)
		{
			if (null == productService)
			{
				throw new ArgumentNullException("productService");
			}

			if (null == solutionGraph)
			{
				throw new ArgumentNullException("solutionGraph");
			}

			if (null == device)
			{
				throw new ArgumentNullException("device");
			}

			if (null == catalogItem)
			{
				throw new ArgumentNullException("catalogItem");
			}

			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			if (!Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper.HasBasicInterfaceModule(productService, solutionGraph, device))
			{
				return true;
			}

			if (!productService.GetArticleGroupNames(catalogItem.Mlfb).ToList().Contains("NotForBasicInterfaceModule"))
			{
				return true;
			}

			catalogItem.IsEnabled = false;
			catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200MpNotForBasicIm;
			return true;
		}

		/// <summary>
		/// True for the power module folder and for articles CheckCatalogItemsForId matches to it,
		/// except articles also in group PowerSupply. False for a null item, an empty Id or an
		/// unmatched item.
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

			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "PowerSupply");
		}

		/// <summary>
		/// Same rule as FilterCatalogModuleForPowerModule for the power supply id, except that it
		/// excludes articles in group Powermodule.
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

			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			return !productService.IsMemberOfArticleGroup(catalogItem.Mlfb, "Powermodule");
		}

		public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem,
			IEnumerable<CatalogItem> catalogList, IProductService productService)
		{
			var list = new List<CatalogItem>();


			catalogList = catalogList.ToList();

			// The first module of the device in group Interfacemodule, or null; only the default
			// case reads it, for the Profibus rule.
			var basicInterfaceModule = DeviceHelper.GetModules(solutionGraph, device, false).FirstOrDefault(module =>
				productService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"));
			foreach (var catalogItem in catalogList)
			{
				// The parent test also lets articles inside the accessory folder through.
				if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, Accessories) || CatalogFilterHelper.CheckCatalogItemsForId(catalogItem.ParentCatalogItem, Accessories))
				{
					list.Add(catalogItem);
					continue;
				}

				// Positions 0 to 2 are filled before any I/O module, so an empty left slot only
				// skips items for positions above 2; accessories later in the list are still added.
				if (CatalogFilterHelper.PredecessorSlotIsEmpty(slot, solutionGraph) && slot.SlotPositionInRack != PowerModuleSlotPositionInRack &&
					slot.SlotPositionInRack != PowerSupplySlotPositionInRack && slot.SlotPositionInRack != InterfaceModuleSlotPositionInRack)
				{
					continue;
				}

				// Here too, break keeps the item for the checks below and continue drops it.
				switch (slot.SlotPositionInRack)
				{
					case PowerModuleSlotPositionInRack:
						// Folders must match the power module id. Articles skip this test but
						// still need that match inside FilterCatalogModuleForPowerModule.
						if (!catalogItem.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerModule))
						{
							continue;
						}

						if (!FilterCatalogModuleForPowerModule(catalogItem, productService))
						{
							continue;
						}

						break;


					case PowerSupplySlotPositionInRack:


						if (!catalogItem.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerSupply))
						{
							continue;
						}

						if (!FilterCatalogModuleForPowerSupplies(catalogItem, productService))
						{
							continue;
						}

						break;


					case InterfaceModuleSlotPositionInRack:
						// Only folders are limited to the interface module id; every article
						// passes.
						if (!catalogItem.IsArticle && !CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, InterfaceModule))
						{
							continue;
						}
						
						break;

					default:



						// Because && binds tighter than ||, this drops interface module folders,
						// power module folders, and any item whose parent matches the power module
						// id.
						if (!catalogItem.IsArticle && CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, InterfaceModule) ||
							!catalogItem.IsArticle && CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerModule) ||
							CatalogFilterHelper.CheckCatalogItemsForId(catalogItem.ParentCatalogItem, PowerModule))
						{
							continue;
						}

						// With a Profibus interface module present, items that pass the power
						// supply filter are also dropped from I/O positions.
						if (null != basicInterfaceModule && productService.IsMemberOfArticleGroup(basicInterfaceModule.Mlfb, "Profibus") && FilterCatalogModuleForPowerSupplies(catalogItem, productService))
						{
							continue;
						}

						break;
				}

				// CheckArticleFailsafe always returns true, so this step marks the article but
				// never drops it.
				if (catalogItem.IsArticle && !CheckArticleFailsafe(device, catalogItem, productService))
				{
					continue;
				}

				// The predicate here accepts every child, so the folder is dropped only on
				// HasCatalogFolderValidChildren's own criteria.
				if (!catalogItem.IsArticle && !CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService,
					item => CheckArticleFailsafe(device, item, productService)))
				{
					continue;
				}

				if (catalogItem.IsArticle && !FilterHelperSiplus.CheckArticleEnvironment(device, catalogItem, productService))
				{
					continue;
				}

				if (catalogItem.IsArticle && !FilterHelperSiplus.CheckArticleTemperature(device, catalogItem, productService))
				{
					continue;
				}

				// The smart filter entry stays only if a sibling passes both the environment and
				// the temperature check.
				if (!catalogItem.IsArticle && CheckCatalogItemsForSmartFilter(catalogItem) && !CatalogFilterHelper.HasSiblingItems(catalogItem, device, productService,
					item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService) && FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
				{
					continue;
				}

				// Environment and temperature are tested on the children separately, so a folder
				// passes when one child meets each test, even if no single child meets both.
				if (!catalogItem.IsArticle && !CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService,
					item => FilterHelperSiplus.CheckArticleEnvironment(device, item, productService)))
				{
					continue;
				}

				if (!catalogItem.IsArticle && !CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService,
					item => FilterHelperSiplus.CheckArticleTemperature(device, item, productService)))
				{
					continue;
				}

				if (catalogItem.IsArticle && !CheckSupportForBasicIm(productService, solutionGraph, device, catalogItem))
				{
					continue;
				}

				// A final folder test with a predicate that accepts every child.
				if (!catalogItem.IsArticle && !CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService,
					item => true))
				{
					continue;
				}

				list.Add(catalogItem);
			}

			return list;
		}
	}
}
