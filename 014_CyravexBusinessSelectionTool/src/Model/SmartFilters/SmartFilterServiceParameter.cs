/*
 * Bundles the inputs for a smart filter request: the identifiers to filter, nested property maps
 * per article, a device type and a catalog position. All are read-only after construction.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.SmartFilters
{
    public class SmartFilterServiceParameter
    {
        #region Constructors

        public SmartFilterServiceParameter( IEnumerable<string> mlfbsToFilter, Dictionary<string,Dictionary<string,Units.ValueWithUnit>> articleProperties, string deviceType, string catalogPosition )
        {
            // The arguments are stored as the same references, with no copy and no null check, so
            // later changes by the caller to the dictionary are visible here.
            MlfbsToFilter = mlfbsToFilter;
            ArticleProperties = articleProperties;
            DeviceType = deviceType;
            CatalogPosition = catalogPosition;
        }

		#endregion

        #region Properties

		public Dictionary<string, Dictionary<string, Units.ValueWithUnit>> ArticleProperties { get; }
		public string CatalogPosition { get; }
		public Action<string,bool> CreateArticleWithMultiplierAction { get; }
        public string DeviceType { get; }
        public IEnumerable<string> MlfbsToFilter { get; }

		#endregion
	}
}
