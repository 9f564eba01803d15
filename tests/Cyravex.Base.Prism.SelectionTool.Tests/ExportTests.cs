using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The order list's export beneath its view model: the mall's cart and the CSV file from the order
    /// items of a project; the CSV headings are texts read through the editions service. The Excel
    /// export is not here: the C1XLBook stand-in needs PresentationCore (System.Windows.Media.Color).
    /// </summary>
    public class ExportTests
    {
        internal static List<OrderItem> ProjectOrderItems()
        {
            var project = ProgramServices.NewProject();
            ProgramServices.S7300Station(project, "Station_1", "6ES7321-1BH02-0AA0");
            ProgramServices.S7300Station(project, "Station_2", "6ES7322-1BH01-0AA0");
            return ProgramServices.Resolve<IOrderItemsService>().GetAllOrderItems(ProgramServices.Resolve<ISolutionGraph>()).ToList();
        }

        [Fact]
        public void TheOrderListOfAProject_GoesToTheMallCart_OneLinePerOrderNumberWithItsQuantity()
        {
            var items = ProjectOrderItems();
            var export = ProgramServices.Resolve<IOrderExportService>();

            var cart = new StreamReader(export.CreateOrderAsCommercialMallStream(items, 2)).ReadToEnd();

            // Two stations, each with its CPU and rail, ordered twice.
            var expected = new[] { "6ES7314-1AG14-0AB0=4", "6ES7321-1BH02-0AA0=2", "6ES7322-1BH01-0AA0=2", "6ES7390-1AB60-0AA0=4" };
            Assert.Equal(expected, Regex.Matches(cart, "PRODUCT_ID=\"(.*?)\" QUANTITY=\"(.*?)\"").Cast<Match>().Select(m => m.Groups[1] + "=" + m.Groups[2]));
            Assert.Equal(expected, export.CreateOrderDictionary(items, 2).Select(e => e.Key + "=" + e.Value));
        }

        [Fact]
        public void TheOrderListOfAProject_GoesToTheCsvFile_UnderItsTranslatedHeadings()
        {
            var items = ProjectOrderItems();
            var groups = new List<KeyValuePair<string, List<OrderItem>>> { new KeyValuePair<string, List<OrderItem>>("Line", items) };

            var lines = new StreamReader(ProgramServices.Resolve<IOrderExportService>().CreateOrderAsCsvStream(groups, "SummarizedGrouping")).ReadToEnd()
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            Assert.StartsWith("Description\tArticle number\t", lines[0]);
            Assert.Equal(items.Select(item => item.ArticleMlfb + "=" + item.ArticleCount), lines.Skip(1).Select(line => line.Split('\t')[1] + "=" + line.Split('\t')[2]));
        }
    }
}
