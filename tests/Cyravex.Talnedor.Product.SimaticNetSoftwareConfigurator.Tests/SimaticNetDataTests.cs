/*
 * Drives the SIMATIC NET software configurator end to end over the program's real container. The
 * test creates a PC device carrying a communication processor module and a SIMATIC NET software
 * device, builds the configurator's model, and sets its options as a user would. After each change
 * it runs the triggered actions by hand through Changed. It then checks which software rows are
 * offered, which articles the chosen row yields, and that saving places those articles on the
 * device in the graph.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Tests
{
    /// <summary>
    /// The SIMATIC NET software configurator on the shipped data, in the program's container: offered
    /// for a SIMATIC NET software device, it offers the software of the Software folder in the
    /// accessory catalogue of a PC communication processor of the project, and the chosen one is saved
    /// onto the device (through the user selection service the device factories use).
    /// </summary>
    public class SimaticNetDataTests
    {
        /// <summary>Runs, in the factory's order, the triggered actions that the named option triggers.</summary>
        private static void Changed(SimaticNetSoftwareConfiguratorFactory factory, IGraph model, string name)
        {
            // Collects every model node that carries the option name; these are handed to each
            // action as the changed nodes.
            var changed = model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>().Where(node => node.Name == name).ToList();
            // Only actions that list the name among their triggers run, in the factory's list
            // order; when no action lists it, nothing happens.
            foreach (var action in factory.TriggeredActions.Where(action => action.Triggers.Contains(name)))
                action.Execute(model, changed);
        }

        [Fact]
        public void TheSoftwareOfAPcCommunicationProcessor_IsOffered_AndTheChosenOneIsSavedOntoTheDevice()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            // Reuses the container's solution when there is one, and otherwise creates it.
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var project = graph.CreateProject(solution, "Office");
            var pc = graph.CreateDevice(project, "PC_1", "CommunicationProcessorPc");
            // This module makes the PC device the communication processor whose software is
            // offered further down.
            graph.AddArticle(pc, SolutionFactory.CreateModule("6GK1161-2AA01"));
            var device = graph.CreateDevice(project, "Net_1", "SimaticNetSoftware");
            // The device type alone must be enough for the product application service to list the
            // configurator among the device's modules.
            Assert.Contains("SimaticNetSoftwareConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var factory = new SimaticNetSoftwareConfiguratorFactory(new SimaticNetSoftwareConfiguratorMetaInfos(graph, container.Resolve<ILocaleAppComponent>(), null, null, products));
            var model = factory.CreateRootGraph();
            // Runs the connection option's actions once on the fresh model, before its value is
            // set.
            Changed(factory, model, StructureNames.MainPage.Connection);
            var page = StructureNames.MainPage.Name;
            UserSelectionStructureHelper.GetStringOnPage(model, page, StructureNames.MainPage.Connection).Value = Constants.ConnectionWithDevice;
            var existing = UserSelectionStructureHelper.GetStringOnPage(model, page, StructureNames.MainPage.ExistingCpIpc);
            // The existing processor is chosen by the PC device's id; the Changed call below then
            // fills the Software list from it, as the next assert shows.
            existing.Value = pc.Id;
            Changed(factory, model, StructureNames.MainPage.ExistingCpIpc);

            var rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, UserSelectionStructureHelper.GetListOnPage(model, page, StructureNames.MainPage.Software)).ToList();
            // The offered software appears as exactly these two rows, in this order.
            Assert.Equal(new[] { "6GK1704-1CW15-0AA0", "6GK1704-1LW15-0AA0" }, rows.Select(row => UserSelectionStructureHelper.GetChildString(model, row, StructureNames.MainPage.SoftwareMlfb).Value));
            var chosen = UserSelectionStructureHelper.GetChildBool(model, rows[1], StructureNames.MainPage.SoftwareChosen);
            chosen.Value = true;
            // Collects the articles from all article actions; only the chosen second row
            // contributes, with quantity 1.
            var articles = factory.ArticleActions.SelectMany(action => action.GetArticles(model)).ToList();
            Assert.Equal(new[] { Tuple.Create("6GK1704-1LW15-0AA0", 1) }, articles);

            // Saving through FactoryUserSelectionService writes the articles onto the device in
            // the graph, which the next assert checks.
            UserSelectionPersistenceManager.CreateManagerWithPersistence(container.Resolve<ILogger>(), device, new FactoryUserSelectionService(products, graph, device)).Save(model, articles);
            Assert.Equal(new[] { "6GK1704-1LW15-0AA0" }, graph.GetArticles<Article>(device).Select(article => article.Mlfb));
        }
    }
}
