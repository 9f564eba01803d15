/*
 * Groups smart filter categories under a name and filter type, tied to a catalog path and catalog
 * position.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.SmartFilters
{
    public class SmartFilterGroup
    {
        #region Constructors

        public SmartFilterGroup(string name, string filterType, string catalogPath, string catalogPosition)
        {
            Name = name;
            FilterType = filterType;
            CatalogPath = catalogPath;
            CatalogPosition = catalogPosition;
        }

        #endregion

        #region Properties

        public string CatalogPath { get; set; }

        public string CatalogPosition { get; set; }

        /// <summary>
        /// The constructor does not set this list, so it stays null until it is assigned, and
        /// callers must check it before enumerating.
        /// </summary>
        public List<SmartFilterCategory> FilterCategories { get; set; }

        public string FilterType { get; set; }

        public string Name { get; set; }

        #endregion

    }
}
