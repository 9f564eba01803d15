/*
 * Narrows the catalog list offered for one slot. Accessory items always pass, and every other item
 * is dropped while the slot to the left is empty. The rest are chosen by slot name: slot "00"
 * takes power supply items and slot "02" interface module items. Any other slot takes electronic
 * module items that pass the failsafe check and two relay checks, which look at the articles in
 * the left slot. A folder that survives is kept only if one of its children passes the failsafe
 * check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Filters.Catalog
{
	internal class CatalogFilterEt200Isp : ICatalogFilter
	{
		private const string Accessories = "Accessories_Folder";

		private const string Digital_Outputs = "Digital_Outputs";

		private const string ElectronicModules = "ElectronicModules";

		private const string InterfaceModule = "InterfaceModule";

		private const string PowerSupply = "PowerSupply_Folder";

		private const string Reservemodul = "Reservemodul";

		/// <summary>
		/// Text id set on relay articles that CheckCatalogItemsForDigitalOutputRelay disables; the
		/// item stays in the list with IsEnabled false.
		/// </summary>
		private const string CatalogDisabledTextIdEt200ispRelayModule = "CatalogDisabled.ET_200iSP.RelayModule";

		/// <summary>
		/// Returns false only for a null item and otherwise keeps the item, at most disabling it. A
		/// relay article (Id in group DigitalOutputRelay) is disabled when the left slot holds a
		/// terminal module that is not also in group TerminalModuleRelay.
		/// </summary>
		public static bool CheckCatalogItemsForDigitalOutputRelay(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph,
			IProductService productService)
		{
			if (null == catalogItem)
			{
				return false;
			}

			// Folders carry no Mlfb and pass unchanged.
			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			if (!productService.IsMemberOfArticleGroup(catalogItem.Id, "DigitalOutputRelay"))
			{
				return true;
			}

			var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, selectedSlot, true);

			if (SlotHelper.GetArticles(solutionGraph, predecessorSlot, false, false).Any(a =>
				productService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule") && !productService.IsMemberOfArticleGroup(a.Mlfb, "TerminalModuleRelay")))
			{
				catalogItem.IsEnabled = false;
				catalogItem.IsEnabledTextId = CatalogDisabledTextIdEt200ispRelayModule;
				return true;
			}

			return true;
		}

		/// <summary>
		/// Keeps the item when it is itself a relay or reserve module, when the left slot has no
		/// relay article, or when the left slot has no terminal module. When the left slot holds
		/// both, it drops the item. The exceptions are the ElectronicModules, Digital_Outputs and
		/// Reservemodul folders with no Mlfb, which keep the path down to relay and reserve
		/// articles open.
		/// </summary>
		public static bool CheckCatalogItemsForLeftDigitalOutputRelayModule(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph,
			IProductService productService)
		{
			if (null == catalogItem)
			{
				return false;
			}

			if (productService.IsMemberOfArticleGroup(catalogItem.Id, "DigitalOutputRelay") || productService.IsMemberOfArticleGroup(catalogItem.Id, "Reservemodule"))
			{
				return true;
			}

			var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, selectedSlot, true);

			if (!SlotHelper.GetArticles(solutionGraph, predecessorSlot, false, false).Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "DigitalOutputRelay")))
			{
				return true;
			}

			if (!SlotHelper.GetArticles(solutionGraph, predecessorSlot, false, false).Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule")))
			{
				return true;
			}

			if (string.IsNullOrEmpty(catalogItem.Mlfb) && (ElectronicModules == catalogItem.Id || Digital_Outputs == catalogItem.Id || Reservemodul == catalogItem.Id))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Keeps folders, articles outside group PowerSupply, and any article whose left slot is
		/// missing or holds no power supply article. With a power supply already to the left, only
		/// the two order numbers in the return line pass.
		/// </summary>
		public static bool CheckCatalogItemsForSecondPowerSupply(CatalogItem catalogItem, Slot selectedSlot, ISolutionGraph solutionGraph,
			IProductService productService)
		{
			if (null == catalogItem)
			{
				return false;
			}

			if (string.IsNullOrEmpty(catalogItem.Mlfb))
			{
				return true;
			}

			if (!productService.IsMemberOfArticleGroup(catalogItem.Id, "PowerSupply"))
			{
				return true;
			}

			var predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, selectedSlot, true);

			if (null == predecessorSlot)
			{
				return true;
			}

			var powerSupplyArticle = SlotHelper.GetArticles(solutionGraph, predecessorSlot, false, false).FirstOrDefault(a => productService.IsMemberOfArticleGroup(a.Mlfb, "PowerSupply"));

			if (null == powerSupplyArticle)
			{
				return true;
			}

			return catalogItem.Mlfb == "6ES7138-7EA01-0AA0" || catalogItem.Mlfb == "6ES7138-7EC00-0AA0";
		}

		public IEnumerable<CatalogItem> GetFilterItems(Slot slot, Device device, ISolutionGraph solutionGraph, CatalogItem parentCatalogItem,
			IEnumerable<CatalogItem> catalogList, IProductService productService)
		{
			// A new list is built in catalog order; the relay check may still set IsEnabled on
			// items of the source.
			var list = new List<CatalogItem>();
			foreach (var catalogItem in catalogList)
			{
				if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, Accessories))
				{
					list.Add(catalogItem);
					continue;
				}

				// This skips the item, so with the left slot empty only accessories remain
				// listed.
				if (CatalogFilterHelper.PredecessorSlotIsEmpty(slot, solutionGraph))
				{
					continue;
				}

				// Inside this switch, break keeps the item for the folder check below and continue
				// drops it.
				switch (slot.Name)
				{
					case "00":
						if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, PowerSupply))
						{
							if (CheckCatalogItemsForSecondPowerSupply(catalogItem, slot, solutionGraph, productService))
							{
								break;
							}
						}
						continue;

					case "02":
						if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, InterfaceModule))
						{
							break;
						}
						continue;

					default:
						// The checks stop at the first false: a failsafe miss or the left-slot
						// relay rule drops the item, while the last relay check can only disable
						// it.
						if (CatalogFilterHelper.CheckCatalogItemsForId(catalogItem, ElectronicModules))
						{
							if (CatalogFilterHelper.CheckFailsafe(catalogItem, slot, solutionGraph, productService))
							{
								if (CheckCatalogItemsForLeftDigitalOutputRelayModule(catalogItem, slot, solutionGraph, productService))
								{
									if (CheckCatalogItemsForDigitalOutputRelay(catalogItem, slot, solutionGraph, productService))
									{
										break;
									}
								}
							}
						}
						continue;
				}

				// Folders stay only if a child passes the failsafe check, so folders with nothing
				// selectable are hidden.
				if (!catalogItem.IsArticle && !CatalogFilterHelper.HasCatalogFolderValidChildren(catalogItem, device, solutionGraph, slot, productService,
					item => CatalogFilterHelper.CheckFailsafe(item, slot, solutionGraph, productService)))
				{
					continue;
				}

				list.Add(catalogItem);
			}

			return list;
		}
	}
}
