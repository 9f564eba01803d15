/*
 * Adds a base unit to a device in the solution graph according to a BaseUnitSelection.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Services
{
	public interface IBaseUnitOptimizationService
	{
		void AddBaseUnitBySelectionStructure(Cyravex.Business.ValueObjects.BaseUnitSelection selection,
			Device device, ISolutionGraph solutionGraph);
	}
}
