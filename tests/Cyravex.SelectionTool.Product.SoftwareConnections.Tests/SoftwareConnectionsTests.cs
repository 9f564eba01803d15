/*
 * Tests SoftwareConnectionsHelper and SoftwareForHardwareUpdater on a project with two
 * RemoteNetworksDevice devices and one SinemaRemoteConnect software device. The constructor builds
 * a new Unity container per test with a singleton solution graph, points the global service
 * locator at it, and takes the graph back through the locator. Update wraps one
 * SoftwareDeviceMetaInfos that adds or removes the software's link to a hardware device and runs
 * it through the updater. The tests then read back which software each device lists and whether it
 * may still be chosen. They also check how helper connections and selector types are handled.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation.Software;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool.Controls.ContentControl;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.SelectionTool.Product.SoftwareConnections.Model;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.Tests
{
    /// <summary>
    /// A project with two remote network devices and one SINEMA Remote Connect software device, the
    /// graph registered as the program registers it. The product service is not needed on these
    /// paths (SINEMA Remote Connect counts as software by its type), so none is passed.
    /// </summary>
    public class SoftwareConnectionsTests
    {
        private const string Sinema = "SinemaRemoteConnect";
        private readonly ISolutionGraph _graph;
        private readonly Project _project;
        private readonly Device _r1, _r2, _software;

        public SoftwareConnectionsTests()
        {
            var container = new UnityContainer();
            container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            // The service locator is global; each test instance replaces it with one over its own
            // container, so every test gets a fresh graph.
            var locator = new ServiceLocatorService(container);
            ServiceLocator.SetAction(() => locator);

            // Taken through the locator just set, so it is that container's singleton.
            _graph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            var solution = SolutionFactory.CreateSolution("Solution");
            _graph.Add(solution);
            _project = SolutionFactory.CreateProject("Project");
            _graph.Add(solution, _project);
            _r1 = _graph.CreateDevice(_project, "R1", "RemoteNetworksDevice");
            _r2 = _graph.CreateDevice(_project, "R2", "RemoteNetworksDevice");
            _software = _graph.CreateDevice(_project, "SRC", Sinema);
        }

        /// <summary>Binds or unbinds the software as the master view's business command does.</summary>
        private void Update(Device hardware, SoftwareDeviceMetaInfos.Actions action)
        {
            // The connection type is derived from the selector name and the software's device
            // type.
            var connectionType = SoftwareSelectorHelper.GetConnectionType(Sinema, _software.DeviceTypeId);
            var info = new SoftwareDeviceMetaInfos(_project, hardware, _software.DeviceTypeId, _software, action, connectionType);
            // The updater's other dependencies are passed as null. ToList enumerates the result,
            // so the update runs to the end even if it is produced lazily.
            new SoftwareForHardwareUpdater(_graph, null, null, null).Update(new[] { info }).ToList();
        }

        [Fact]
        public void SoftwareBoundToOneHardwareIsListedThereAndBlockedForAnother()
        {
            Update(_r1, SoftwareDeviceMetaInfos.Actions.Add);

            var onR1 = SoftwareConnectionsHelper.GetExistingSoftware(_graph, null, Sinema, _r1).Single();
            Assert.Same(_software, onR1.SoftwareDevice);
            Assert.NotNull(onR1.ConnectionToCurrentDevice);
            Assert.Empty(onR1.OtherConnectedDevices);
            // Enabled here because the software is bound to this very device.
            Assert.True(onR1.IsDeviceEnabled);
            Assert.Same(_software, SoftwareConnectionsHelper.GetConnections(_r1, _graph, null).Single().SoftwareDevice);

            // A single-connection software already bound to R1 may not be bound to R2 as well.
            var onR2 = SoftwareConnectionsHelper.GetExistingSoftware(_graph, null, Sinema, _r2).Single();
            Assert.Null(onR2.ConnectionToCurrentDevice);
            Assert.Equal(new[] { _r1 }, onR2.OtherConnectedDevices);
            // R2 sees the software bound to R1 and may not choose it.
            Assert.False(onR2.IsDeviceEnabled);

            Update(_r1, SoftwareDeviceMetaInfos.Actions.Remove);
            Assert.Empty(SoftwareConnectionsHelper.GetConnections(_r1, _graph, null));
            // Once the link to R1 is removed, the software becomes available to R2 again.
            Assert.True(SoftwareConnectionsHelper.GetExistingSoftware(_graph, null, Sinema, _r2).Single().IsDeviceEnabled);
        }

        [Fact]
        public void HelperConnectionsAreHiddenAndSelectionModesFollowTheSelectorType()
        {
            // Sizer, IoLinkDevice, ET200AL and ConfigurationOptionAssignment connections are
            // dropped. The Sinema one and the untyped one stay, in their input order.
            var connections = new[] { "Sizer", "IoLinkDevice", "ET200AL", "ConfigurationOptionAssignment", Sinema, null }
                .Select(type => new Connection { ConnectionType = type });
            Assert.Equal(new[] { Sinema, null }, SoftwareConnectionsHelper.FilterDisplayingConnections(connections).Select(c => c.ConnectionType));

            Assert.Equal(GhostSelectionMode.SHC_WithQuantity, SoftwareConnectionsHelper.GetSelectionMode("FieldPg"));
            Assert.Equal(GhostSelectionMode.SHC_QuantityOptionalWithBaseArticle, SoftwareConnectionsHelper.GetSelectionMode("GeneralConnections"));
            // A selector type without a known mode isn't mapped to a default; GetSelectionMode
            // throws.
            Assert.Throws<NotImplementedException>(() => SoftwareConnectionsHelper.GetSelectionMode("Unknown"));

            // A remote networks device takes SINEMA Remote Connect; other hardware is offered none.
            Assert.Single(SoftwareConnectionsHelper.GetPossibleNewSoftwareConnections(Sinema, _r1));
            // The software device itself is offered no software connection.
            Assert.Empty(SoftwareConnectionsHelper.GetPossibleNewSoftwareConnections(Sinema, _software));
        }
    }
}
