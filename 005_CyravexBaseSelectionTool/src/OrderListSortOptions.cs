/*
 * Immutable bundle of sort column, sort direction and grouping strings. They are set only in the
 * constructor without validation, so any of them may be null.
 */
using System;

namespace Cyravex.Base.SelectionTool
{

    public class OrderListSortOptions
    {
        public OrderListSortOptions(String sortColumn, String sortDirection, String grouping)
        {
            SortColumn = sortColumn;
            SortDirection = sortDirection;
            Grouping = grouping;
        }

        public String Grouping { get; private set; }

        public String SortColumn { get; private set; }

        public String SortDirection { get; private set; }
    }
}
