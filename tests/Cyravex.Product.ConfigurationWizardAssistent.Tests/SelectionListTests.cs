using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Product.ConfigurationWizardAssistent.Tests
{
    /// <summary>
    /// The list of chosen filters, made by 003's configuration wizard service (with the state
    /// machine clients it asks the service locator for) from the assistant of a small IPC product
    /// definition: the category "Display" with its group "Size" and list option "Inch" (12, 15). An
    /// option found is listed under its translated group and category names: the program texts go
    /// through 035's LocaleTextService to the editions service, whose stored edition is read by
    /// EditionHelper, whose error path shows a WPF message box, so Mono lists none.
    /// </summary>
    public class SelectionListTests
    {
        private static readonly UnityContainer Container = new UnityContainer();
        private readonly ProductDefinitionGraph _graph = new ProductDefinitionGraph(ProductLevels.ProductFamily);
        private readonly ConfigurationWizardAssistentModel _model;

        static SelectionListTests()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(SelectionListTests).Assembly;
            }
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t038log"), "1"));
            Container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(Container);
            ServiceLocator.SetAction(() => locator);
        }

        public SelectionListTests()
        {
            var definition = new Business.ProductDefinition.Model.ProductDefinition { ProductFamily = ProductFamilies.Ipc };
            _graph.AddProductDefinition(definition);
            Group assistant = ProductDefinitionFactory.CreateGroup("Assistant"), display = ProductDefinitionFactory.CreateGroup("Display"), size = ProductDefinitionFactory.CreateGroup("Size");
            _graph.AddSubGroups(definition, assistant);
            _graph.AddSubGroups(assistant, display);
            _graph.AddSubGroups(display, size);
            var inch = ProductDefinitionFactory.CreateOptionList("Inch");
            _graph.AddOptions(size, inch);
            _graph.AddOptionValues(inch, new[] { new OptionListValue("12", "12", true, true), new OptionListValue("15", "15", true, true) });
            var service = new ConfigurationWizardService(null, null, null, null, Container.Resolve<ILogger>(), Container.Resolve<ISolutionGraph>(), Container.Resolve<IMessenger>(), null, null, null, null);
            _model = new ConfigurationWizardAssistentModel(service, _graph, null, null);
        }

        [Fact]
        public void AFilterNoOptionOfTheAssistantNames_NoFilter_OrNoProductDefinition_LeaveTheListEmpty()
        {
            // The wizard service reads the assistant's categories and makes its options of the list values.
            Assert.Equal(new[] { "12", "15" }, _model.ConfigurationWizardService.GetSelectionOptionFromAssistantGroup(_graph, _graph.GetGroupsFromParent(
                (Group)_model.ConfigurationWizardService.GetAssistantGroups(_graph).Single()).Single()).Select(option => option.Item2.Name));
            Assert.Empty(new SelectionListViewModel(new SelectionOption[] { new BooleanOption("17", string.Empty, string.Empty) { Name = "17" } }, _model).SelectionOptionList);
            Assert.Empty(new SelectionListViewModel(new SelectionOption[0], _model).SelectionOptionList);
            var withoutGraph = new ConfigurationWizardAssistentModel(_model.ConfigurationWizardService, null, null, null);
            Assert.Empty(new SelectionListViewModel(new SelectionOption[] { new BooleanOption("15", string.Empty, string.Empty) { Name = "15" } }, withoutGraph).SelectionOptionList);
        }
    }
}
