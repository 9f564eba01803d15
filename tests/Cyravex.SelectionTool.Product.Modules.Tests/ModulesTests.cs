using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing.ValueObjects;
using Cyravex.Windows.Controls.PropertyGrid;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// The module view models of this part (article selector, device overview, properties, IPC
    /// configurator, user selection assistant) resolve, as the program joins them, services whose
    /// types can't load under Mono: the navigation manager (052, through 024's AppComponent and its
    /// waiting popup service), 007's DialogService, the popup service and the statistics service
    /// (WPF screen size). The properties module's printing is tested beneath them.
    /// </summary>
    public class ModulesTests
    {
        /// <summary>
        /// An empty graph holding a solution with the project "Line 1".
        /// </summary>
        private static Project NewProject(ISolutionGraph graph)
        {
            graph.Clear();
            var solution = SolutionFactory.CreateSolution("Solution");
            graph.Add(solution);
            var project = SolutionFactory.CreateProject("Line 1");
            graph.Add(solution, project);
            return project;
        }

        [Fact]
        public void ThePropertiesModule_PrintsTheProjectsAndTheDevicesProperties_AndNothingElse()
        {
            var graph = Env.Container.Resolve<ISolutionGraph>();
            var project = NewProject(graph);
            project.Properties["Editor"] = "Jane";
            var device = graph.CreateDevice(project, "PLC_1", "S7_1500");
            device.Properties["ItemNotes"] = "spare";

            // The navigation manager can't be built here (WPF); the providers don't use it.
            new ProjectDevicePropertiesModule(null, Env.Container.Resolve<IMessenger>(), Env.Container.Resolve<ILogger>());
            var providers = Env.Container.Resolve<IPrintingService>().Manager.GetProviders().OfType<ISingleContentPrintProvider>().ToList();
            var projectProvider = providers.Single(p => p.ProviderId == "ProjectProperties");
            var deviceProvider = providers.Single(p => p.ProviderId == "DeviceProperties");

            var projectPrint = Assert.Single((IEnumerable<ProjectPropertiesPrintObject>)projectProvider.GetPrintData(project).Content);
            Assert.EndsWith(": Line 1", projectPrint.ProjectName);
            Assert.Equal("Jane", projectPrint.Editor);

            var devicePrint = ((IEnumerable<DevicePropertiesPrintObject>)deviceProvider.GetPrintData(device).Content).First();
            Assert.Contains("PLC_1", devicePrint.IdentifiableText);
            Assert.Contains(devicePrint.DevicePropertiesObjects, o => o.Value == "spare");

            Assert.False(projectProvider.CanPrint(device) || deviceProvider.CanPrint(project));
            Assert.Null(projectProvider.GetPrintData(device));
            Assert.Null(deviceProvider.GetPrintData(project));
        }

        /// <summary>
        /// The device properties that the properties page shows (ProjectDevicePropertiesView, its
        /// CurrentPropertyGridKeyValueContainer): the items of the device type's property filter, as the
        /// properties module's GetFilteredPropertyItems hands them to the presenter, each as the notification
        /// object the presenter makes of it. The module and the presenter (WPF Visibility) can't be built here.
        /// </summary>
        [Fact]
        public void ADevicesPropertiesPage_ShowsTheSettingsOfItsTypesPropertyFilter_WithTheirCurrentValues()
        {
            var graph = Env.Container.Resolve<ISolutionGraph>();
            var project = NewProject(graph);
            var products = Env.Container.Resolve<IProductService>();

            IEnumerable<string> Shown(string deviceType)
            {
                var device = graph.CreateDevice(project, deviceType, deviceType);
                var family = products.GetDeviceFamily(device.DeviceTypeId);
                var items = DevicePropertyFilterFactory.GetDevicePropertyFilter(new DeviceType(device.DeviceTypeId, family).Name).GetFilteredPropertyItems(family, device, products);
                return items?.Select(PropertyGridItemNotificationObjectFactory.CreatePropertyGridItem).Select(item => item.SettingName + "=" + item.CurrentValue);
            }

            Assert.Equal(new[] { "S7_1500.General.RackLength=Auto", "Failsafe=Standard" }, Shown("S7_1500"));
            Assert.Equal(new[] { "ET200_SP.General.ServerModule=Auto" }, Shown("ET200_SP"));
            // A type whose file holds no device properties: the page collapses the grid.
            Assert.Empty(Shown("ET200_AL"));
        }
    }
}
