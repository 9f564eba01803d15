using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    public static partial class ArticleMigrationHelper
    {
        /// <summary>
        /// The base units of the device type without aux terminal and temperature capture, with
        /// or without infeed ("Einspeisung" "Mit" or "Ohne").
        /// </summary>
        private static IEnumerable<string> GetBaseUnitsByArticleProperties(Device currentDevice, Module currentModule, List<string> articleGroups,
            IProductService productService, ISolutionGraph solutionGraph, bool withInfeed)
        {
            var baseUnitProperties = new Dictionary<string, string>
            {
                { "AuxTerminal", bool.FalseString },
                { "TemperatureCapture", bool.FalseString },
                { "Einspeisung", withInfeed ? "Mit" : "Ohne" }
            };

            return productService.GetArticlesByProperties(currentDevice.DeviceTypeId, "BaseUnit", EditionsFilterMode.Use, baseUnitProperties);
        }
    }
}
