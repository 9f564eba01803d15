using System.Data;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IndustrialControls
{
    /// <summary>
    /// Calculation service ioSystems
    /// </summary>
    internal class CalculationServiceIndustrialControls : CalculationServiceBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="productService"></param>
        public CalculationServiceIndustrialControls(IProductService productService) : base(productService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calculates values
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="device"></param>
        /// <returns>List of calculation results</returns>
        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Every value name gets a null result here, so callers must handle null rather than an
            // empty result object.
            return null;
        }

        /// <summary>
        /// Calculates values
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="device"></param>
        /// <returns>List of calculation results</returns>
        public override DataTable CalculateDetails (string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // An empty table with no columns is returned for every value name, not an exception.
            return new DataTable();
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption (Article article, ISolutionGraph solutionGraph)
        {
            // NaN with both flags false means no current consumption figure is offered for any
            // article.
            return new CurrentConsumptionInfo(double.NaN, false, double.NaN, false);
        }

        #endregion
    }
}
