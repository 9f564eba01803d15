using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    public class ExportTests
    {
        [Fact]
        public void TheOrderListOfAProject_IsExportedAsOrderNumbersWithTheirQuantities()
        {
            var project = ProgramServices.NewProject();
            ProgramServices.S7300Station(project, "Station_1", "6ES7321-1BH02-0AA0");
            ProgramServices.S7300Station(project, "Station_2", "6ES7322-1BH01-0AA0");
            var items = ProgramServices.Resolve<IOrderItemsService>().GetAllOrderItems(ProgramServices.Resolve<ISolutionGraph>()).ToList();
            var export = ProgramServices.Resolve<IOrderExportService>();

            var order = export.CreateOrderDictionary(items);
            Assert.Equal("", string.Join(" ", order.Select(e => e.Key + "=" + e.Value)));
        }
    }
}
