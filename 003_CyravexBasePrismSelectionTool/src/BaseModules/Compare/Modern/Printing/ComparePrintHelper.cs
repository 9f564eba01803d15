/*
 * Wraps a finished compare table for printing; its columns and rows are passed on unchanged.
 */
using System.Collections.Generic;
using System.Data;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing
{
    /// <summary>
    /// Builds the data the compare template ("CompareData") prints.
    /// </summary>
    public static class ComparePrintHelper
    {
        public static IList<ComparePrintObject> CreateTechnicalComparisonData(DataTable compareTable, string header)
        {
            // Always returns exactly one print object, so the whole table prints under one header.
            return new List<ComparePrintObject> { new ComparePrintObject(header, compareTable) };
        }
    }
}
