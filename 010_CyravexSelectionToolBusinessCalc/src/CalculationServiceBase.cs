/*
 * Builds the summary and details tables shown for a device limit, where every cell is a
 * CalculationResult. Derived classes supply the raw values through CalculateAsResult,
 * CalculateDetails and CalculateCurrentConsumption, and the public helpers here build on those.
 * CreateSummaryTable turns a limit's value or values into rows flagged IsSummary.
 * CreateDetailsTable takes the per-module breakdown and adds a module-name column when order
 * numbers are present. MergeTables then appends the summary rows beneath the detail rows with a
 * row title, and both table paths replace text-id cells with provider text. The only shared state
 * is ProductService and two fixed device-type lists.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Text;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation
{
  public abstract class CalculationServiceBase : ICalculationService, ICalculationDetailsService
  {
    /// <summary>
    /// Text ids returned by GetDescription in place of the limit's own description for the device
    /// types listed below.
    /// </summary>
    private const string ModuleCountSpecialDescription = "Limits.ModuleCount.SpecialDescription";
    private const string DeviceDimensionSpecialDescription = "Limits.DeviceDimension.SpecialDescription";
    /// <summary>
    /// Device type ids whose "Limits.ModuleCount" limit gets the special module-count description.
    /// </summary>
    private readonly IEnumerable<string> _specialModuleCountDevices = new List<string>
    {
      "S7_1200", "S7_1500", "S7_300", "S7_400"
    };
    /// <summary>
    /// Device type ids whose "Limits.DeviceDimension" limit gets the special dimension description.
    /// </summary>
    private readonly IEnumerable<string> _specialModuleDimensionsDevices = new List<string>
    {
      "S7_300", "S7_400"
    };

    protected CalculationServiceBase(IProductService productService)
    {
      ProductService = productService;
    }

    protected IProductService ProductService { get; }

    public void AddConfigurationOptionsFlag(ITextProvider<string> textProvider, DataTable detailsTable,
      Device device, ISolutionGraph solutionGraph)
    {
      // The column is added to the caller's table itself, so the table must not already hold it,
      // and every row must have a "Limits.OrderNumber" column to read.
      var dataColumn = new DataColumn("Limits.ConfigurationControlsFlag", typeof(CalculationResult));
      detailsTable.Columns.Add(dataColumn);
      foreach (var detailTableRow in detailsTable.Rows.Cast<DataRow>())
      {
        var mlfb = detailTableRow["Limits.OrderNumber"];
        var configurationControlFlag = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
        // This is an exact type match, so a plain CalculationResult, a DBNull cell or a derived
        // type keeps the null-string flag.
        if (mlfb.GetType() == typeof(ExtendedCalculationResult))
          configurationControlFlag = CalculationResult(textProvider, solutionGraph, mlfb);
        detailTableRow["Limits.ConfigurationControlsFlag"] = configurationControlFlag;
      }
    }

    private DataTable AddModuleNamesInDataTable(DataTable table, CultureInfo culture)
    {
      // The table is copied, so the caller's details table is left unchanged, and the new column
      // is moved to the first position.
      var dataTable = table.Copy();
      var dataColumn = new DataColumn("Limits.ModuleDescription", typeof(CalculationResult));
      dataTable.Columns.Add(dataColumn);
      dataColumn.SetOrdinal(0);

      foreach (var dataRow in dataTable.Rows.Cast<DataRow>())
      {
        var calculationResult = dataRow["Limits.OrderNumber"] as CalculationResult;
        // Rows whose order-number cell is not a CalculationResult are skipped and keep an empty
        // description cell.
        if (calculationResult == null)
        {
          continue;
        }

        var textId = calculationResult.ValueWithUnit.AsString();
        if (string.IsNullOrWhiteSpace(textId))
        {
          dataRow["Limits.ModuleDescription"] =
            new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
          continue;
        }

        var description = ProductService.GetArticleText(textId, culture);
        // A returned text equal to the id counts as "no article text found", so for order number
        // X, getting back X yields a null cell rather than X repeated.
        if (description == textId)
        {
          dataRow["Limits.ModuleDescription"] =
            new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
          continue;
        }


        dataRow["Limits.ModuleDescription"] =
          new CalculationResult(ValueWithUnit.Create(description, Unit.String));
      }


      return dataTable;
    }

    public DataTable CalculateDataTable(
      string valueName, Device device, ISolutionGraph solutionGraph)
    {
      // The result's Value must be a DataTable for this limit name, otherwise the cast throws.
      return (DataTable) CalculateAsResult(valueName, device, solutionGraph).Value;
    }

    public abstract CalculationResult CalculateAsResult(
      string valueName, Device device, ISolutionGraph solutionGraph);

    public abstract CurrentConsumptionInfo CalculateCurrentConsumption(
      Article article,
      ISolutionGraph solutionGraph);

    /// <summary>
    /// The height and width lookups both resolve the rack to its device and ask CalculateAsResult
    /// for a fixed value name; they differ only in that name.
    /// </summary>
    public virtual ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph)
    {
      var device = solutionGraph.GetDevice(rack);
      return CalculateValueWithUnit("Limits.DeviceDimension.Height", device, solutionGraph);
    }

    public virtual ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph)
    {
      var device = solutionGraph.GetDevice(rack);
      return CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, solutionGraph);
    }

    protected CalculationResult CalculateMotionCpuLoadSum(Device device, ISolutionGraph solutionGraph)
    {
      // The result has two columns, a label text id and the load value.
      string[] columnNames = {"Limits.MotionCpuLoad.Typic.Load", "Limits.MotionCpuLoad.Typic"};
      var dataTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columnNames.Length, columnNames);
      // The load is converted to percent and rounded to zero decimals.
      var motionLast = MotionCalculationHelper.CalculateMotionCpuLoadSum(ProductService, solutionGraph, device).
        AsUnit(Unit.Percent).Round(0);
      var marker = ValueWithUnit.Create("Limits.Motion.Sum", Unit.String);
      // The marker is flagged IsTextId, so TranslateTextIds later swaps "Limits.Motion.Sum" for
      // provider text.
      dataTable.Rows.Add(new object[2]
      {
        new CalculationResult(marker){ IsTextId = true },
        new CalculationResult(motionLast)
      });
      return new CalculationResult(dataTable);
    }

    protected CalculationResult CalculateMotionProcessingTime(Device device, ISolutionGraph solutionGraph)
    {
      var cpuMlfb = CalculationHelper.GetCpuMlfb(device, solutionGraph, ProductService);
      // The motion time is for the device's CPU order number, expressed in milliseconds and
      // rounded to three decimals.
      var motionLast = MotionCalculationHelper.CalculateMotionLast(ProductService, device, cpuMlfb).
        AsUnit(Unit.MilliSecond).Round(3);
      return new CalculationResult(motionLast);
    }

    public ValueWithUnit CalculateValueWithUnit(
      string valueName, Device device, ISolutionGraph solutionGraph)
    {
      return CalculateAsResult(valueName, device, solutionGraph).ValueWithUnit;
    }

    public abstract DataTable CalculateDetails(
      string valueName, Device device, ISolutionGraph solutionGraph);


    /// <summary>
    /// The caller checks the exact type first, so the cast holds. The result is provider text for
    /// "Yes" when any configuration option of the article is selected and "No" otherwise, or a null
    /// string when Article is null.
    /// </summary>
    private static CalculationResult CalculationResult(
      ITextProvider<string> textProvider,
      ISolutionGraph solutionGraph, object mlfb)
    {
      var calculationResult = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
      var extendedMlfb = ((ExtendedCalculationResult) mlfb).Article;

      if (extendedMlfb != null)
      {
        var options = ConfigurationOptionHelper.GetConfigurationOptions(solutionGraph, extendedMlfb);
        var containsConfigOption = options.Any(opt => opt.Selected);
        calculationResult = new CalculationResult(ValueWithUnit.Create(containsConfigOption
          ? textProvider.GetText("Yes")
          : textProvider.GetText("No"), Unit.String));
      }
      return calculationResult;
    }

    /// <summary>
    /// The result has one row and a column per key, and an empty dictionary yields a table with no
    /// columns or rows.
    /// </summary>
    private static DataTable ChangeDictionaryToDataTable(Dictionary<string, object> dictionary)
    {
      var dataTable = new DataTable();
      if (dictionary.Count == 0)
        return dataTable;

      var keys = dictionary.Keys.Distinct();
      dataTable.Columns.AddRange(keys.Select((string column) => new DataColumn(column, typeof(CalculationResult))).ToArray());

      var dataRow = dataTable.NewRow();
      foreach (var key in dictionary.Keys)
        dataRow[key] = dictionary[key] as CalculationResult;

      dataTable.Rows.Add(dataRow);
      return dataTable;
    }

    /// <summary>
    /// The IsSummary flag is set on the cell objects in place, and cells that are not a
    /// CalculationResult are skipped.
    /// </summary>
    private static void ChangeSummaryTableCellsIsSummaryProperty(DataTable summaryTable)
    {
      foreach (DataRow row in summaryTable.Rows)
      {
        foreach (DataColumn column in summaryTable.Columns)
        {
          var dataRow = row[column] as CalculationResult;
          if (dataRow == null)
            continue;
          dataRow.IsSummary = true;
        }
      }
    }

    public DataTable CreateDetailsTable(ITextProvider<string> textProvider, ISolutionGraph solutionGraph,
      Device currentDevice, ILimitItemData limitItemData, CultureInfo culture)
    {
      // Text ids are translated before module names are added, so the descriptions from
      // ProductService are never looked up as text ids.
      var detailsTable = CalculateDetails(limitItemData.SettingName, currentDevice, solutionGraph);
      TranslateTextIds(textProvider, detailsTable);

      if (DataTableContainsModules(detailsTable))
      {
        detailsTable = AddModuleNamesInDataTable(detailsTable, culture);
      }

      return detailsTable;
    }

    public DataTable CreateDetailsTableForConfigOptions(ITextProvider<string> textProvider,
      ISolutionGraph solutionGraph, Device device)
    {
      var headerRowText = textProvider.GetText("Limits.ConfigurationOptionsSelectedModules");
      // Only the header text is translated here, and the table itself comes from the helper.
      return DetailedCalculationHelper.CalculateDimensionsForConfigurationOptions(device, solutionGraph,
        ProductService, headerRowText);
    }

    public DataTable CreateSummaryTable(ITextProvider<string> textProvider, ISolutionGraph solutionGraph,
      Device currentDevice, ILimitItemData limitItemData)
    {
      // Flags are set before translation. TranslateTextIds swaps ValueWithUnit on the same
      // objects, so IsSummary survives.
      var summaryTable = GetPropertiesDataTable(solutionGraph, currentDevice, limitItemData);
      ChangeSummaryTableCellsIsSummaryProperty(summaryTable);
      TranslateTextIds(textProvider, summaryTable);
      return summaryTable;
    }

    private static bool DataTableContainsModules(DataTable table)
    {
      return table.Columns.Contains("Limits.OrderNumber");
    }

    public string GetDescription(ILimitItemData limitItemData, Device currentDevice)
    {
      // The checks run in order. S7_300 and S7_400 appear in both lists, but the setting names
      // differ, so at most one special case matches.
      if (_specialModuleCountDevices.Contains(currentDevice.DeviceTypeId) &&
          limitItemData.SettingName == "Limits.ModuleCount")
        return ModuleCountSpecialDescription;
      if (_specialModuleDimensionsDevices.Contains(currentDevice.DeviceTypeId) &&
          limitItemData.SettingName == "Limits.DeviceDimension")
        return DeviceDimensionSpecialDescription;
      return limitItemData.Description;
    }

    /// <summary>
    /// The limit name must match a case exactly to get a specific row-title text id, and any other
    /// name gets "Limits.Device".
    /// </summary>
    private static string GetDeviceTextIdForLimit(string limitName)
    {
      switch (limitName)
      {
        case "Limits.LoadGroupCurrent":
        case "Limits.LoadGroupCurrent400V":
          return "Limits.Loadgroup";
        case "Limist.PowerSegments":
          return "Limits.Powersegments";
        case "Limits.CurrentConsumption":
          return "Limits.CurrentConsumptionSumColumn";
        default:
          return "Limits.Device";
      }
    }

    /// <summary>
    /// There are three cases. A table-valued limit returns the table from CalculateAsResult as is,
    /// a limit without possible values gives an empty table, and otherwise each possible value is
    /// calculated into a one-row table.
    /// </summary>
    private DataTable GetPropertiesDataTable(ISolutionGraph solutionGraph, Device currentDevice, ILimitItemData limitItem)
    {
      if (limitItem.IsTable)
      {
        return (DataTable) CalculateAsResult(limitItem.SettingName, currentDevice, solutionGraph).Value;
      }
      if (!limitItem.HasPossibleValues)
      {
        return new DataTable();
      }

      var dictionary = new Dictionary<string, object>();
      foreach (var keyValuePair in limitItem.PossibleValues)
      {
        var value = CalculateAsResult(keyValuePair.Key, currentDevice, solutionGraph);
        // A null calculation falls back to the value stored with that key in PossibleValues.
        dictionary.Add(keyValuePair.Key, value ?? keyValuePair.Value);
      }

      return ChangeDictionaryToDataTable(dictionary);
    }

    public DataTable MergeTables(ITextProvider<string> textProvider, DataTable summaryTable, DataTable detailsTable,
      ILimitItemData limitItemData)
    {
      // Clone copies only the schema, so each summary row is rebuilt with the details columns.
      // Same-named cells are copied, summary-only columns are dropped, the module-description
      // column gets a row title, and the rest become null strings.
      var newTable = detailsTable.Clone();
      var showSummaryRowCounter = ShowSummaryRowCounter(summaryTable, limitItemData.SettingName);
      // The counter starts at 1. For example, two summary rows for "Limits.LoadGroupCurrent" are
      // titled with the "Limits.Loadgroup" text plus " 1" and " 2", while a single row gets the
      // text alone.
      var summaryRowIndex = 1;

      foreach (var summaryRow in summaryTable.Rows.Cast<DataRow>())
      {
        var newRow = newTable.NewRow();
        foreach (var newColumn in newTable.Columns.Cast<DataColumn>())
        {
          var columnFound = false;
          foreach (var summaryColumn in summaryTable.Columns.Cast<DataColumn>())
          {
            if (newColumn.ColumnName != summaryColumn.ColumnName)
              continue;
            newRow[newColumn] = summaryRow[summaryColumn];
            columnFound = true;
          }
          if (columnFound)
            continue;
          if (newColumn.ColumnName == "Limits.ModuleDescription")
          {
            //Insert row title
            var viewNumber = GetDeviceTextIdForLimit(limitItemData.SettingName);
            var limitDescription = textProvider.GetText(viewNumber);
            var groupInfo = showSummaryRowCounter ? limitDescription + " " + summaryRowIndex : limitDescription;
            // Column names are unique, so this runs at most once per summary row and only when the
            // details table has a module-description column.
            summaryRowIndex++;
            newRow[newColumn] = new CalculationResult(ValueWithUnit.Create(groupInfo, Unit.String));
          }
          else
            newRow[newColumn] = new CalculationResult(ValueWithUnit.CreateNull(Unit.String));
        }
        newTable.Rows.Add(newRow);
      }

      // The details table is copied and the summary rows are merged into the copy, which leaves
      // the details table itself unchanged.
      var tableCopy = detailsTable.Copy();
      tableCopy.Merge(newTable);
      return tableCopy;
    }

    private static bool ShowSummaryRowCounter(DataTable summaryTable, string limitName)
    {
      // Current-consumption summary rows are never numbered, whatever their count.
      if (limitName == "Limits.CurrentConsumption")
        return false;

      // Numbering starts only with two or more summary rows, and a single row or an empty table is
      // not numbered.
      return summaryTable.Rows.Count > 1;
    }

    private static void TranslateTextIds(ITextProvider<string> textProvider, DataTable table)
    {
      foreach (var dataRow in table.Rows.Cast<DataRow>())
      {
        foreach (var dataColumn in table.Columns.Cast<DataColumn>())
        {
          var calculationResult = dataRow[dataColumn] as CalculationResult;
          if (calculationResult == null) continue;

          // Only string cells flagged IsTextId are translated. The replacement is made on the
          // CalculationResult object, so every table holding that object sees the text.
          if (!calculationResult.IsTextId ||
              calculationResult.ValueWithUnit.Unit != Unit.String)
          {
            continue;
          }

          var textId = calculationResult.ValueWithUnit.AsString();
          calculationResult.ValueWithUnit = ValueWithUnit.Create(textProvider.GetText(textId),
            Unit.String);
        }
      }
    }
  }
}
