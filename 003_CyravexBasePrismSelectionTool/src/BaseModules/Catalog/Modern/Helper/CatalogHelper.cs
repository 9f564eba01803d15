/*
 * Catalog item helpers. One parses the integer after the last dot of an item's Position; the other
 * builds the path from the root down to an item, leaving out "Grouping" items.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper
{
	public static class CatalogHelper
	{
		private static readonly IEnumerable<string> IgnorCatalogTypes = new List<string> {"Grouping"};

		public static int GetLastPositionValue(CatalogItem catalogItem)
		{
			if (null == catalogItem)
			{
				throw new ArgumentNullException(nameof(catalogItem));
			}

			if (string.IsNullOrEmpty(catalogItem.Position))
			{
				throw new ArgumentNullException(nameof(catalogItem));
			}

			// For "2.10.3" the last dot is at index 4, so "3" is parsed, giving 3. With no dot the
			// index is -1 and the whole string is parsed. "2.5." gives an empty tail and throws,
			// and "2.a" fails to parse and throws.
			var n = catalogItem.Position.LastIndexOf(".", StringComparison.Ordinal);
			var fPosition = catalogItem.Position.Substring(n + 1);
			if (string.IsNullOrEmpty(fPosition))
			{
				throw new CatalogPresenterException($"The last position could not be determined. (Full-Position: {catalogItem.Position})");
			}
			int result;
			if (!int.TryParse(fPosition, out result))
			{
				throw new CatalogPresenterException($"The last position could not be parsed to integer. (Position: {fPosition})");
			}
			return result;
		}

		/// <summary>
		/// A null item gives an empty list. Otherwise the code climbs through ParentCatalogItem and
		/// then reverses the list, so the root comes first. For example, Root &gt; Grouping &gt;
		/// Leaf yields [Root, Leaf], and the item itself is included unless it is a Grouping.
		/// </summary>
		public static IEnumerable<CatalogItem> GetNavigationTree(CatalogItem catalogItem)
		{
			if (null == catalogItem)
			{
				return new List<CatalogItem>();
			}

			var result = new List<CatalogItem>();
			var current = catalogItem;
			while (null != current)
			{
				if (false == IgnorCatalogTypes.Contains(current.CatalogItemType))
				{
					result.Add(current);
				}
				current = current.ParentCatalogItem;
			}
			result.Reverse();
			return result;
		}
	}
}
