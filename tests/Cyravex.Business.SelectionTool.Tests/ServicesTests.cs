/*
 * Checks the order summaries built from a solution graph. OrderItemsService groups articles by
 * order number per device and renders extra row properties into a summary text. OrderHelper lists
 * an article without an order number with a value of 0.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Xunit;

namespace Cyravex.Business.SelectionTool.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void OrderItemsServiceGroupsTheOrderedArticlesOfTheSolution()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            Slot slot;
            var module = SolutionGraphTests.NewDeviceWithModule(graph, project, "D1", out slot);
            graph.CreateAccessory(module, "ACC");
            graph.CreateAccessory(module, "ACC");
            var withRows = graph.CreateAccessory(module, "ACC");
            // Only this accessory carries ERow entries, which keeps it apart from the two plain
            // ACC accessories. The items are therefore ACC with 2 articles, ACC with 1, and the
            // CPU and rack with 1 each.
            withRows.SetProperty("ERow", new ScalarTypeDictionary<string, object> { { "a", "1" }, { "b", "2" } });

            var items = new OrderItemsService().GetAllOrderItems(graph).ToList();

            Assert.Equal(new[] { "ACC", "ACC", "CPU-D1", "RACK-D1" }, items.Select(i => i.ArticleMlfb).OrderBy(m => m));
            Assert.Equal(new[] { 1, 1, 1, 2 }, items.Select(i => i.Articles.Count).OrderBy(c => c));
            // Newlines are normalised before the comparison, so the expected summary, ACC;E:
            // followed by a=1,b=2 on a new line, holds on any platform.
            Assert.Equal("ACC;E:\r\na=1,b=2", items.Single(i => i.Articles.Contains(withRows)).SummaryValue.Replace(System.Environment.NewLine, "\r\n"));
            Assert.All(items, i => Assert.Equal("D1", i.Device.Name));
        }

        [Fact]
        public void ArticlesWithoutOrderNumberAreSummarisedWithNoPack()
        {
            Project project;
            var graph = SolutionGraphTests.NewGraph(out project);
            var device = graph.CreateDevice(project, "D1", "OtherDevices");
            // A rack created with a null order number is the only article, so the summary has a
            // single entry.
            graph.CreateRack(device, null);

            var summary = OrderHelper.GetSummerizedArticles(null, graph);

            Assert.Equal(0, summary.Single().Value);
        }
    }
}
