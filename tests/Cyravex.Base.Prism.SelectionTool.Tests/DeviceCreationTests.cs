using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// Device creation from articles as the configurators' device factories (Sirius, Ident, WLAN,
    /// software controllers) do it: the device's user selection saves the chosen articles onto it
    /// through 003's FactoryUserSelectionService, over 035's product service. The device factory
    /// service gives its own factories here only with an accessory type service built without the
    /// configuration wizard service, which holds 007's DialogService.
    /// </summary>
    public class DeviceCreationTests : IDisposable
    {
        private const string Cpu = "6ES7511-1AK02-0AB0";
        private const string DigitalInput = "6ES7521-1BH00-0AB0";
        private const string DigitalOutput = "6ES7522-1BF00-0AB0";

        private readonly ProgramServices _program = new ProgramServices();

        public void Dispose()
        {
            _program.Dispose();
        }

        [Fact]
        public void TheChosenArticlesGoOntoTheDevice_AsOrderedQuantities_AndTheSelectionIsKept()
        {
            var graph = _program.Graph;
            var device = graph.CreateDevice(_program.Project, "Station_1", "S7_1500");
            device.IsOrder = true;
            var selection = new FactoryUserSelectionService(_program.Products, graph, device);
            var savedBefore = new List<int>();

            selection.Save(null, new[] { Tuple.Create(DigitalInput, 2), Tuple.Create(DigitalOutput, 1), Tuple.Create(Cpu, 1) }, null, "DI=2;DQ=1;CPU=1", "ignored",
                new Action[] { () => savedBefore.Add(graph.GetArticles<Article>(device).Count()) });
            Assert.Equal(new[] { 3 }, savedBefore);
            Assert.Equal("DI=2;DQ=1;CPU=1", device.Properties["UserSelections"]);
            Assert.Same(device, selection.GetSelectedBusinessObject());
            var articles = graph.GetArticles<Article>(device).ToDictionary(article => article.Mlfb);
            Assert.Equal(2, articles[DigitalInput].ProposedOrderQuantity);
            Assert.True(articles.Values.All(article => article.IsOrder));
            Assert.Equal("X1", graph.GetNetworkInterfaces(articles[Cpu]).Single().Name);

            // One input module fewer; the output module is kept though no longer chosen.
            selection.Save(device, new[] { Tuple.Create(DigitalInput, 1) }, new[] { DigitalOutput }, "DI=1", null);
            articles = graph.GetArticles<Article>(device).ToDictionary(article => article.Mlfb);
            Assert.Equal(new[] { DigitalInput, DigitalOutput }, articles.Keys.OrderBy(mlfb => mlfb));
            Assert.Equal(1, articles[DigitalInput].ProposedOrderQuantity);
        }

        [Fact]
        public void AnS71500_PutsNoCpuNextToAnEmptySlot()
        {
            // Behind the PLC's empty slot "2" (position 1), an empty slot "3" and a slot "4" of the
            // type the data gives the CPU's place, at position 3.
            var rack = _program.Graph.GetParent<Rack>(_program.EmptySlot);
            var fourth = SolutionFactory.CreateSlot("4", 3);
            fourth.SlotTypeId = 3;
            _program.Graph.AddSlot(rack, SolutionFactory.CreateSlot("3", 2), fourth);

            var secondCpu = Modifier(_program.Plc).AddArticleToAnySlot(Cpu);
            Assert.Null(_program.Graph.GetSlot(secondCpu));
        }

        /// <summary>
        /// The device factory service's modifier of the device, over the services it looks up (the
        /// accessory type service without the configuration wizard service and texts).
        /// </summary>
        private IDeviceModifier Modifier(Device device)
        {
            var logger = _program.Container.Resolve<ILogger>();
            _program.Container.RegisterType<IIpcService, IpcService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(logger, null, _program.Graph, null));
            _program.Container.RegisterType<IAccessoryTypeService, AccessoryTypeService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(logger, _program.Products,
                _program.Container.Resolve<IGroupService>(), null, null, _program.Container.Resolve<ILocaleAppComponent>(), _program.Graph));
            return new DeviceFactoryService().GetDeviceModifier(_program.Graph, device);
        }

        [Fact]
        public void ADeviceFromAnArticle_NeedsTheArticle()
        {
            var command = _program.Commands.GetCommand<CreateDeviceWithSingleArticleCommand>();
            command.DeviceType = "S7_1500";
            Assert.Equal("ArticleMlfb not set as command property", Assert.Throws<CommandException>(() => command.Execute(null)).Message);
            Assert.Single(_program.Graph.GetDevices(_program.Project));
        }
    }
}
