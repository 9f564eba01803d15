/*
 * Connects the slot currently selected in the state machine to accessory catalog items. The state
 * machine is fetched through the service locator. Filter narrows an accessory type to the slot's
 * parent Device. PreMap computes accessory Mlfbs for a selection. Restore re-applies an accessory
 * type's selection. Filter and PreMap need both a selected slot and a parent Device, and Restore
 * needs only a selected slot; when these are missing, the methods return without changing
 * anything.
 */
using Cyravex.Annotations;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper
{
	public static class AccessoriesHelper
	{
		/// <summary>
		/// The solution graph is required. A null item, no selected slot or a slot without a parent
		/// Device leaves the item untouched.
		/// </summary>
		public static void Filter(AccessoryTypeItem accessoryTypeItem, ISolutionGraph solutionGraph)
		{
			if (null == solutionGraph)
			{
				throw new ArgumentNullException(nameof(solutionGraph));
			}

			if (null == accessoryTypeItem)
			{
				return;
			}

			var slot = TryGetSelectedSlot();
			if (slot == null)
			{
				return;
			}

			var device = solutionGraph.GetParent<Device>(slot);
			if (device == null)
			{
				return;
			}

			accessoryTypeItem.Filter(device, slot);
		}

		public static void PreMap(AccessoriesSelectionItem accessoriesChoice, IAccessoryTypeService accessoryTypeService, ISolutionGraph solutionGraph)
		{
			if (null == accessoryTypeService)
			{
				throw new ArgumentNullException(nameof(accessoryTypeService));
			}

			if (null == solutionGraph)
			{
				throw new ArgumentNullException(nameof(solutionGraph));
			}

			if (null == accessoriesChoice)
			{
				return;
			}

			var slot = TryGetSelectedSlot();
			if (slot == null)
			{
				return;
			}

			var device = solutionGraph.GetParent<Device>(slot);
			if (device == null)
			{
				return;
			}

			// Only the first catalog Mlfb is passed, or null when that list is empty. The result
			// replaces AccessoryMlfbs as a new materialized list.
			var mlfbs = accessoryTypeService.CalculateAccessoryMlfbs(device, slot, accessoriesChoice.CatalogMlfbs.FirstOrDefault());
			accessoriesChoice.AccessoryMlfbs = mlfbs.ToList();
		}

		/// <summary>
		/// Sources are tried in order: non-empty graph path values; then, when a choice is given
		/// and the slot holds no module, the choice's stored AccessoryMlfbs; otherwise the Mlfbs of
		/// every Accessory among the slot's articles, excluding auto-rule articles.
		/// </summary>
		public static void Restore(AccessoryTypeItem accessoryTypeItem, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> accessoriesGraphPathValues, AccessoriesSelectionItem accessoryChoice, ISolutionGraph solutionGraph)
		{
			if (null == solutionGraph)
			{
				throw new ArgumentNullException(nameof(solutionGraph));
			}

			// An argument that is not an IList, including null, is treated as empty, so the code
			// falls through to the slot-based restore.
			var graphPathes = accessoriesGraphPathValues as IList<KeyValuePair<string, IScalarTypeDictionary<string, object>>> ?? new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();

			if (graphPathes.Any())
			{
				accessoryTypeItem.RestoreSelection(graphPathes);
				return;
			}

			var slot = TryGetSelectedSlot();
			if (slot == null)
			{
				return;
			}

			if ((accessoryChoice != null) && (false == solutionGraph.HasModule(slot)))
			{
				accessoryTypeItem.RestoreSelection(accessoryChoice.AccessoryMlfbs);
				return;
			}

			var articles = solutionGraph.GetArticles(slot, SlotHelper.IgnoreAutoRuleArticlesFilter).ToList();
			if (!articles.Any())
			{
				return;
			}

			// The slot's accessories are only taken over when one of the slot's articles carries
			// this item's Mlfb; otherwise the selection stays as it is.
			if (false == articles.Any(article => article.Mlfb == accessoryTypeItem.Mlfb))
			{
				return;
			}

			var accessories = articles.OfType<Accessory>().Select(accessory => accessory.Mlfb);

			accessoryTypeItem.RestoreSelection(accessories);
		}

		/// <summary>
		/// Returns null when no state machine is registered or when it reports no selected slot,
		/// and callers treat that as nothing to do.
		/// </summary>
		private static Slot TryGetSelectedSlot()
		{
			var stateMachine = ServiceLocator.Current.TryGetInstance<IStateMachineClientBusiness>();
			return stateMachine?.GetSelectedSlot();
		}
	}
}
