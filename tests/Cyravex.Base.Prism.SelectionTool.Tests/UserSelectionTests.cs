/*
 * Wires the program's logger, solution graph, event aggregator, messenger, business state machine
 * and user selection service into a Unity container and makes that container the global service
 * locator. The test then checks that the selection service follows the device the state machine is
 * told is selected. Each test instance gets its own temporary log folder, which Dispose deletes.
 * The state machine is started with a message-less Process before the selection message is
 * processed.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The user selection service as the program registers it, over the business state machine.
    /// </summary>
    public class UserSelectionTests : IDisposable
    {
        private readonly UnityContainer _container = new UnityContainer();
        /// <summary>
        /// A fresh GUID folder for each instance keeps tests from sharing logs, and the trailing
        /// slash stays in the path handed to the logger.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";

        public UserSelectionTests()
        {
            // The main assembly is static and shared, so it is set only when nothing has set it
            // already.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(UserSelectionTests).Assembly;
            }
            Directory.CreateDirectory(_logFolder);
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            // Every registration uses a container-controlled lifetime, so each Resolve returns one
            // shared instance per interface.
            _container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IUserSelectionService, UserSelectionService>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(_container);
            // The static locator is replaced on every construction, so global lookups see the
            // container of the most recent test instance.
            ServiceLocator.SetAction(() => locator);
        }

        public void Dispose()
        {
            Directory.Delete(_logFolder, true);
        }

        [Fact]
        public void TheConfiguratorsWorkOnTheDeviceSelectedInTheSolution()
        {
            var graph = _container.Resolve<ISolutionGraph>();
            var solution = SolutionFactory.CreateSolution("Solution");
            graph.Add(solution);
            graph.Add(solution, SolutionFactory.CreateProject("P1"));
            var device = graph.CreateDevice(graph.GetProjects(solution).Single(), "D1", "S7_300");
            var business = _container.Resolve<IStateMachineClientBusiness>();
            var service = _container.Resolve<IUserSelectionService>();
            // Once the state machine has started, and before any selection message, no object
            // counts as selected.
            business.Process();
            Assert.Null(service.GetSelectedBusinessObject());

            business.Process(new DevicesSelectedMessage(this, device));

            Assert.Same(device, service.GetSelectedBusinessObject());
            Assert.True(service.Exists(device));
            // A device created outside the graph is not reported as existing, even though its type
            // string is the same.
            Assert.False(service.Exists(new Device("D2", "S7_300")));
        }
    }
}
