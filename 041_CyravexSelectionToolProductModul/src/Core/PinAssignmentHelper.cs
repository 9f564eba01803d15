using System.Data;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Data;
using Cyravex.Text;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Class, which is providing methods for determating an show the PinAssignments.
    /// </summary>
    public static class PinAssignmentHelper
    {
        /// <summary>
        /// Id for clamp text in the pin assignment
        /// </summary>
        public const string ClameTextId = "MDC.Column.Clamp";

        /// <summary>
        /// Id for clamp assignment text in the pin assignment
        /// </summary>
        public const string ClampAssignmentTextId = "MDC.Column.ClampAssignment";


        /// <summary>
        /// Copies the column names and row contents into a DataTable. A null table gives an empty
        /// DataTable.
        /// </summary>
        private static DataTable ConvertToDataTable(Table table)
        {
            if (table == null)
                return new DataTable();

            var resultTable = new DataTable();

            table.Columns.ForEach(column =>
                                      {
                                          resultTable.Columns.Add(new DataColumn(column.ColumnName));
                                      });

            table.Rows.ForEach(row =>
                                   {
                                       DataRow newRow = resultTable.NewRow();
                                       // Row contents are assigned by position, so each row must
                                       // have no more values than there are columns.
                                       newRow.ItemArray = row.ColumnsContent.OfType<object>().ToArray();
                                       resultTable.Rows.Add(newRow);
                                   });

            return resultTable;
        }


        /// <summary>
        /// Creates the pin assignments for a mlfb, even if there are more than one accessory e.g. ST-10 Modules
        /// </summary>
        /// <param name="mlfbAccessoryTuples">Tuple with MLFB and accessory MLFB</param>
        /// <returns>DataTable Pin Assignment</returns>
        public static List<Tuple<string, string, DataTable>> CreatePinAssignments(IEnumerable<Tuple<string, string>> mlfbAccessoryTuples)
        {
            var result = new List<Tuple<string, string, DataTable>>();

            foreach (var mlfbAccessoryTuple in mlfbAccessoryTuples)
            {
                if (!string.IsNullOrEmpty(mlfbAccessoryTuple.Item1) && !string.IsNullOrEmpty(mlfbAccessoryTuple.Item2))
                {
                    // The accessory's pins define the table layout. The main article's pins only
                    // fill the assignment columns beside them.
                    var accessoryAssignment = ServiceHelper.ProductService.GetArticlePinAssignment(mlfbAccessoryTuple.Item2).ToList();

                    if (accessoryAssignment.Count != 0)
                    {
                        var pinAssignments = ServiceHelper.ProductService.GetArticlePinAssignment(mlfbAccessoryTuple.Item1);
                        var pinTable = CreateTable(accessoryAssignment);
                        MappingPinAssignments(pinTable, accessoryAssignment, pinAssignments);
                        var dataTable = ConvertToDataTable(pinTable);

                        result.Add(new Tuple<string, string, DataTable>(mlfbAccessoryTuple.Item1, mlfbAccessoryTuple.Item2, dataTable));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the pin assignment for a mlfbs with the given slots
        /// </summary>
        /// <param name="mlfbAccessoryTuples">Tuple with MLFB, accessory mlfb and the marked slot</param>
        /// <returns>DataTable Pin Assignment</returns>
        public static List<Tuple<string, string, string, DataTable>> CreatePinAssignmentsWithSlots(IEnumerable<Tuple<string, string, string>> mlfbAccessoryTuples)
        {
            var result = new List<Tuple<string, string, string, DataTable>>();

            foreach (var mlfbAccessoryTuple in mlfbAccessoryTuples)
            {
                if (!string.IsNullOrEmpty(mlfbAccessoryTuple.Item1) && !string.IsNullOrEmpty(mlfbAccessoryTuple.Item2))
                {
                    var accessoryAssignment = ServiceHelper.ProductService.GetArticlePinAssignment(mlfbAccessoryTuple.Item2).ToList();

                    if (accessoryAssignment.Count != 0)
                    {
                        var pinAssignments = ServiceHelper.ProductService.GetArticlePinAssignment(mlfbAccessoryTuple.Item1);
                        var pinTable = CreateTable(accessoryAssignment);
                        MappingPinAssignments(pinTable, accessoryAssignment, pinAssignments);
                        var dataTable = ConvertToDataTable(pinTable);

                        result.Add(new Tuple<string, string, string, DataTable>(mlfbAccessoryTuple.Item1, mlfbAccessoryTuple.Item2, mlfbAccessoryTuple.Item3, dataTable));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the structure of a pin assignment.
        /// Because the pinNumbers of the main device pin assignments and the pinNumbers from an accessory
        /// are maybe not the same. It is necessary to create a structure of the pin assignments
        /// with the highest pinNumber. This will happens here.
        /// </summary>
        /// <param name="accessoryPinAssignment">The pin assignments from the accessory</param>
        /// <returns>Table with pins</returns>
        [CanBeNull]
        private static Table CreateTable(IEnumerable<ArticlePinAssignment> accessoryPinAssignment)
        {
            if (accessoryPinAssignment == null)
                return null;
            var assignments = accessoryPinAssignment.ToList();

            // Every position must parse as "a.b". Otherwise GetPosition returns null and indexing
            // it throws.
            var lastRowNumber = assignments.OrderBy(articlePinAssignment => GetPosition(articlePinAssignment)[0]).Select(articlePinAssignment => GetPosition(articlePinAssignment)[0]).LastOrDefault();
            var lastColumnNumber = assignments.OrderBy(articlePinAssignment => GetPosition(articlePinAssignment)[1]).Select(articlePinAssignment => GetPosition(articlePinAssignment)[1]).LastOrDefault();

            var rowCount = lastRowNumber + 1;
            var columnCount = lastColumnNumber + 1;

            var columnNamesPlain = new List<string>();
            int i = 1, j = 1;
            int l; // increment variable for count of pins
            // Columns alternate between Clamp and ClampAssignment, numbered separately. For 5
            // columns the headers are Clamp 1, Assignment 1, Clamp 2, Assignment 2, Clamp 3, plus
            // one extra Assignment 3.
            for (l = 0; l < columnCount; l++)
            {
                if (l % 2 == 0)
                {
                    columnNamesPlain.Add(ServiceHelper.LocaleText.GetText(ClameTextId) + @" " + i);
                    i++;
                }
                else
                {
                    columnNamesPlain.Add(ServiceHelper.LocaleText.GetText(ClampAssignmentTextId) + @" " + j);
                    j++;
                }
            }

            // Falls eine ungerade Anzahl Spalten vorhanden ist, wird hier noch der letzte Clamp-Assignment-Text
            // hinzugefügt.
            if (l % 2 != 0)
                columnNamesPlain.Add(ServiceHelper.LocaleText.GetText(ClampAssignmentTextId) + @" " + j);

            return new Table(rowCount, columnNamesPlain);
        }

        /// <summary>
        /// Defines Pin Assignements
        /// </summary>
        /// <param name="mlfbs">MLFBs which should have pin assignements</param>
        /// <param name="filterMlfbAccessoryRelation">Filter function to get all Mlfb Accessory relations</param>
        /// <returns>Mlfb Accessory relation with pin assignment</returns>
        public static IEnumerable<Tuple<string, string, DataTable>> DefinePinAssignments(IEnumerable<string> mlfbs, Func<IEnumerable<string>, IEnumerable<Tuple<string, string>>> filterMlfbAccessoryRelation)
        {
            // A null MLFB list gives an empty result without calling the filter.
            if (mlfbs == null)
                return new List<Tuple<string, string, DataTable>>();

            return CreatePinAssignments(filterMlfbAccessoryRelation(mlfbs));
        }

        /// <summary>
        /// Displays the pin assignment popup
        /// </summary>
        /// <param name="mlfbs"></param>
        public static void DisplayPopup(IEnumerable<string> mlfbs)
        {
            // The MLFBs are copied into an array for the popup. A null list throws here.
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.PinAssignment, PopupAreas.Center, mlfbs.ToArray());
        }

        /// <summary>
        /// Parses "row.column" into two integers. Anything that is empty or not split into exactly
        /// two parts returns null, and non-numeric parts throw a FormatException.
        /// </summary>
        private static List<int> GetPosition(ArticlePinAssignment pinAssignment)
        {
            if (string.IsNullOrEmpty(pinAssignment.Position))
                return null;

            var position = pinAssignment.Position.SplitOnSeperator(".");

            if (position.Length == 2)
                return position.Select(postionIndex => Convert.ToInt32(postionIndex)).ToList();

            return null;
        }

        /// <summary>
        /// Mapping of all pin assignments together.
        /// The main device and the accessory pin assignments gets mapped together, like the positions of the data are.
        /// </summary>
        /// <param name="basePinAssignment">A table with the height of the highest pin and the width of the highest clamp</param>
        /// <param name="terminalPinAssignments">All terminal pins, e.g. module pins</param>
        /// <param name="modulePinAssignments">All module pins, e.g. drive module pins</param>
        private static void MappingPinAssignments(Table basePinAssignment, IEnumerable<ArticlePinAssignment> terminalPinAssignments, IEnumerable<ArticlePinAssignment> modulePinAssignments)
        {
            if (terminalPinAssignments == null || modulePinAssignments == null)
                return;

            var modulePinAssignmentList = modulePinAssignments.ToList();

            foreach (var terminalPinAssignment in terminalPinAssignments)
            {
                var position = GetPosition(terminalPinAssignment);
                var rowPosition = position[0];
                var columnPosition = position[1];

                // The clamp cell shows the PositionText if there is one, otherwise the pin value.
                basePinAssignment.SetCellContent(rowPosition, columnPosition, !string.IsNullOrEmpty(terminalPinAssignment.PositionText) ? terminalPinAssignment.PositionText : terminalPinAssignment.Value);

                // The first main-article pin whose Mapping equals the terminal value fills the
                // cell to the right. If none matches, that cell stays empty.
                foreach (var modulePinAssignment in modulePinAssignmentList)
                {
                    if (modulePinAssignment.Mapping == terminalPinAssignment.Value)
                    {
                        basePinAssignment.SetCellContent(rowPosition, columnPosition + 1, modulePinAssignment.Value);
                        break;
                    }
                }
            }
        }
    }
}
