using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Details = Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects
{
	/// <summary>
	/// CompareMetaInfos.
	/// </summary>
	public class CompareMetaInfos
	{
		#region Constructor(s)

		/// <summary>
		/// Ctor.
		/// Constructor for the product group compare view.
		/// </summary>
		/// <param name="catalogItem">Catalog items</param>
		public CompareMetaInfos(IEnumerable<CatalogItem> catalogItem)
		{
			this.CompareItems = catalogItem;
		}
		/// <summary>
		/// Ctor.
		/// Constructor for product view.
		/// </summary>
		/// <param name="compareItems">Compare items</param>
		/// <param name="compareType">Compare type</param>
		public CompareMetaInfos(IEnumerable<string> compareItems, string compareType)
		{
			if (string.IsNullOrEmpty(compareType))
			{
				// Only the compare type is checked; compareItems itself is not checked for null
				// here.
				throw new ArgumentNullException("compareItems");
			}

			// Deferred query: new CatalogItem objects are built each time CompareItems is
			// enumerated, so references differ between passes.
			this.CompareItems = from item in compareItems
				select new CatalogItem(item, string.Empty, string.Empty, compareType, null);
		}
		#endregion

		#region Property(s)

		/// <summary>
		/// <see langword="true" /> if compare 'DifferentProductGroups'; otherwise, <see langword="false" />
		/// </summary>
		public bool CompareDifferentProductGroups { get; set; }
		/// <summary>
		/// Compare items.
		/// </summary>
		public IEnumerable<CatalogItem> CompareItems { get; set; }
		/// <summary>
		/// Compare type.
		/// </summary>
		internal string CompareType { get; set; }
		#endregion
	}

	/// <summary>
	/// Two properties are equal when their keys match; two nulls are equal, and a null never equals
	/// a non-null.
	/// </summary>
	internal class PropertyEqualityComparer : IEqualityComparer<Details.PropertyViewModel>
	{
		public bool Equals(Details.PropertyViewModel first, Details.PropertyViewModel second)
		{
			if (first == null && second == null)
			{
				return true;
			}

			return first != null && second != null && first.Key == second.Key;
		}

		public int GetHashCode(Details.PropertyViewModel obj)
		{
			// Null objects and null keys share hash 0, which agrees with Equals.
			if (obj == null || obj.Key == null)
			{
				return 0;
			}

			return obj.Key.GetHashCode();
		}
	}
}
