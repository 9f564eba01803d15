/*
 * Exports HCS4200 devices to AutomationML through the shared HCS conversion, supplying the type
 * digit "2" so that the head module is named HCS4200 with order number 6BK1942-1AA00-0AA*.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
    internal class Hcs4200ExportConverter : HcsExportConverterBase
    {
        public Hcs4200ExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter) : base(solutionGraph, productService, profibusSystemCounter)
        {
        }

        protected override string HcsTypeNumber => "2";
    }
}
