/*
 * Declares smart filtering: building filter groups for a device type, at a catalog position or
 * across its articles, and narrowing article identifiers by criteria against nested property maps.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.SmartFilters;
using Cyravex.Units;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Services {
	public interface ISmartFilterService {
		SmartFilterGroup GetFilterForDeviceTypeAtCatalogPosition(DeviceType deviceType, SmartFilterServiceParameter filterParameter);

		IEnumerable<string> GetFilteredArticles(IEnumerable<string> mlfbsToFilter, Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties, IEnumerable<SmartFilterCriterion> activeFilterCriteria);

		IEnumerable<SmartFilterGroup> GetFiltersForArticlesInDeviceType(DeviceType deviceType, SmartFilterServiceParameter filterParameter);

		/// <summary>
		/// Checks one extra criterion on top of the current ones, returning only whether any
		/// article remains.
		/// </summary>
		bool HasArticlesSatisfyingAdditionalCriterion(IEnumerable<string> mlfbsToFilter, Dictionary<string, Dictionary<string, ValueWithUnit>> articleProperties, IEnumerable<SmartFilterCriterion> currentFilterCriteria, SmartFilterCriterion additionalFilterCriterion);
	}
}
