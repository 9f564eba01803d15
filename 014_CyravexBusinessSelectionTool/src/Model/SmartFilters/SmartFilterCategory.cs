/*
 * Holds one smart filter category: names, comment, visibility, type strings and its filter
 * criteria. Most values are fixed by the constructor through private setters, while FilterCriteria
 * and PmdProductGroupId stay publicly settable.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model.SmartFilters
{
    public class SmartFilterCategory
    {
        #region Constructors

        /// <summary>
        /// Stores every argument as given, with no null checks. The criteria enumerable is kept as
        /// the same reference, so a lazy sequence is evaluated each time it is enumerated.
        /// </summary>
        public SmartFilterCategory( string name, string pmdTak,string pmdProductGroupId, string comment, SmartFilterCategoryVisibility categoryVisibility, string categoryType, string selectionType, IEnumerable<SmartFilterCriterion> filterCriteria)
        {
			PmdTak = pmdTak;
		    PmdProductGroupId = pmdProductGroupId;
		    Comment = comment;
            CategoryVisibility = categoryVisibility;
            CategoryType = categoryType;
            SelectionType = selectionType;
            FilterCriteria = filterCriteria;
			Name = name;
		}


        #endregion

		#region Properties

		public string CategoryType { get; private set; }

        public SmartFilterCategoryVisibility CategoryVisibility { get; private set; }

        public string Comment { get; private set; }

        public IEnumerable<SmartFilterCriterion> FilterCriteria { get; set; }

        public string Name { get; private set; }

		public string PmdProductGroupId { get; set; }

		public string PmdTak { get; private set; }

        public string SelectionType { get; private set; }

        #endregion

        /// <summary>
        /// The values are fixed at 0, 1 and 2. Casting any other integer to this enum gives an
        /// unnamed value.
        /// </summary>
        public enum SmartFilterCategoryVisibility
        {
            Direct = 0,
            Optional = 1,
            OnlyUserVisible = 2
        }
    }
}
