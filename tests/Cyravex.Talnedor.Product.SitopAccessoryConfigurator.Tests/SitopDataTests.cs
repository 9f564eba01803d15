/*
 * Checks the accessory configurator end to end on the program's own container and data. The
 * product application service must offer it for a modular device that holds a power supply. The
 * monitoring choice fills the module list, and the persistence manager writes the chosen modules
 * onto the device next to the power supply. Options change one at a time, each followed by its
 * triggered actions.
 */
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Tests
{
    /// <summary>
    /// The SITOP accessory configurator on the shipped data, in the program's container: offered for a
    /// SITOP modular device with its power supply, its single-channel monitoring offers the selectivity
    /// modules of that group, and the chosen ones are saved onto the device.
    /// </summary>
    public class SitopDataTests
    {
        /// <summary>Runs, in the factory's order, the triggered actions that the named option triggers.</summary>
        private static void Changed(SitopAccessoryConfiguratorFactory factory, IGraph model, string name)
        {
            // Only the options with exactly this name count as changed; an action is run when its
            // triggers contain the name.
            var changed = model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>().Where(node => node.Name == name).ToList();
            foreach (var action in factory.TriggeredActions.Where(action => action.Triggers.Contains(name)))
                action.Execute(model, changed);
        }

        [Fact]
        public void ASitopModularPowerSupply_IsOfferedTheAccessoryConfigurator_AndTakesTheChosenSelectivityModules()
        {
            // The full container as the program builds it, so products, groups and the graph come
            // from the shipped data.
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            // Reuses the container's solution if there is one and creates it otherwise, so the
            // test works whether or not the graph starts empty.
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var device = graph.CreateDevice(graph.CreateProject(solution, "Cabinet"), "PS_1", "SitopModular");
            // This power supply article makes the device eligible, and the save must keep it.
            graph.AddArticle(device, SolutionFactory.CreateModule("6EP3334-8SB00-0AY0"));
            Assert.Contains("SitopAccessoryConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            // Here the wrapper also carries the product service and the group service taken from
            // the container.
            var factory = new SitopAccessoryConfiguratorFactory(new ServiceWrapper(device, null, products, null) { GlobalSolutionGraph = graph, GroupService = container.Resolve<IGroupService>() });
            var model = factory.CreateRootGraph();
            Changed(factory, model, "Selectivity");
            StructureHelper.GetCurrentDistributionOption(model).Value = true;
            Changed(factory, model, "CurrentDistribution");
            // Single-channel monitoring is expected to fill the list with exactly these two
            // modules, in this order.
            StructureHelper.GetMonitoringOption(model).Value = Constants.Monitoring.SingleChannel;
            Changed(factory, model, "Monitoring");
            var rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, StructureHelper.GetSelectivityModulesListOption(model)).ToList();
            Assert.Equal(new[] { "6EP4436-8XB00-0CY0", "6EP4437-8XB00-0CY0" }, rows.Select(row => StructureHelper.GetModuleMlfbOption(model, row).Value));

            // Only the first row gets a count; on the device this count becomes that article's
            // quantity of 2.
            StructureHelper.GetModuleCountOption(model, rows[0]).Value = 2;
            Changed(factory, model, "SelectivityModules");
            var articles = factory.ArticleActions.SelectMany(action => action.GetArticles(model)).ToList();
            var log = Path.Combine(Path.GetTempPath(), "SitopDataTests") + "/";
            Directory.CreateDirectory(log);
            // As the master view model saves: the device's power supplies are kept.
            var persistence = new SitopAccessoryPersistenceManager(new Logger(null, log, "1"), device, new FactoryUserSelectionService(products, graph, device));
            // Every power-supply article of the device type is marked to keep, so the power supply
            // added above must survive the save.
            persistence.SetMlfbsToKeep(products.GetArticlesForDeviceType("SitopModular").Where(mlfb => products.IsMemberOfArticleGroup(mlfb, "PowerSupply")));
            persistence.Save(model, articles);

            // Sorting the Mlfb-x-quantity texts makes the check independent of storage order: the
            // power supply with quantity 1, and the first module with quantity 2.
            Assert.Equal(new[] { "6EP3334-8SB00-0AY0x1", "6EP4436-8XB00-0CY0x2" }, graph.GetArticles<Article>(device).Select(article => article.Mlfb + "x" + article.ProposedOrderQuantity).OrderBy(text => text));
        }
    }
}
