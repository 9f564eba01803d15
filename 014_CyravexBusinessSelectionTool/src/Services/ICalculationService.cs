/*
 * Computes values from an ISolutionGraph: a named device value as a ValueWithUnit or as a
 * DataTable, an article's current consumption, and the height and width of a rack's modules.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Units;
using System.Data;

namespace Cyravex.Business.SelectionTool.Services
{
	public interface ICalculationService
	{
		ValueWithUnit CalculateValueWithUnit(string valueName, Device device, ISolutionGraph solutionGraph);

		DataTable CalculateDataTable(string valueName, Device device, ISolutionGraph solutionGraph);

		CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph);

		ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph);

		ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph);
	}
}
