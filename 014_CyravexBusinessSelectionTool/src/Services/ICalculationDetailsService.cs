using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Text;
using System.Data;
using System.Globalization;
namespace Cyravex.Business.SelectionTool.Services
{
	public interface ICalculationDetailsService
	{
		/// <summary>
		/// Adds the configuration-option flag to the merged table given.
		/// </summary>
		void AddConfigurationOptionsFlag(ITextProvider<string> textProvider, DataTable mergedSummaryDetailsTable, Device device, ISolutionGraph solutionGraph);

		CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph);

		DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph);

		/// <summary>
		/// Creates the table of detailed results from the specified solution graph for the limit value
		/// </summary>
		/// <param name="solutionGraph">the solution graph</param>
		/// <param name="limitItemData">information about the search limit value</param>
		/// <returns>the table of detailed results</returns>
		DataTable CreateDetailsTable(ITextProvider<string> textProvider, ISolutionGraph solutionGraph, Device currentDevice, ILimitItemData limitItemData, CultureInfo culture);

		DataTable CreateDetailsTableForConfigOptions(ITextProvider<string> textProvider, ISolutionGraph solutionGraph, Device device);

		DataTable CreateSummaryTable(ITextProvider<string> textProvider, ISolutionGraph solutionGraph, Device currentDevice, ILimitItemData limitItemData);

		string GetDescription(ILimitItemData limitItemData, Device currentDevice);

		/// <summary>
		/// Merges a summary table and a details table into one for the given limit value.
		/// </summary>
		DataTable MergeTables(ITextProvider<string> textProvider, DataTable summaryTable, DataTable detailsTable, ILimitItemData limitItemData);

	}
}
