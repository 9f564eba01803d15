using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Filters.ConfigurationWizardAssistant;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea;
using Xunit;

namespace Cyravex.Product.ConfigurationWizardAssistent.Tests
{
    /// <summary>
    /// The assistant over a small IPC product definition: the assistant category "Display" with its
    /// group "Size" and list option "Inch" (12, 15), and two panel IPCs, one with a 12 inch display and
    /// one offered with 12 or 15 inches. The filter options are the ones the wizard service makes of
    /// the list values. The master's Refresh and the result list wait for the wizard service's own
    /// services (035's XmlProductService and LocaleTextService, LocaleAppComponent, 052's navigation
    /// manager); the model and the category view models are joined here as Refresh joins them, and
    /// the services they only hold are not reached.
    /// </summary>
    public class AssistantTests
    {
        private const string InchKey = "AssistantDefinitionPrefix.Display.Size.Inch";
        private readonly ProductDefinitionGraph _graph = new ProductDefinitionGraph(ProductLevels.ProductFamily);
        private readonly ConfigurationWizardAssistantFilter _filter = new ConfigurationWizardAssistantFilter();
        private readonly ConfigurationWizardAssistentModel _model;
        private readonly GroupViewModel _display;
        private int _filterUpdates;

        public AssistantTests()
        {
            var definition = new Business.ProductDefinition.Model.ProductDefinition { ProductFamily = ProductFamilies.Ipc };
            _graph.AddProductDefinition(definition);
            Group assistant = ProductDefinitionFactory.CreateGroup("Assistant"), display = ProductDefinitionFactory.CreateGroup("Display"),
                size = ProductDefinitionFactory.CreateGroup("Size"), panels = ProductDefinitionFactory.CreateGroup("Panel IPC");
            _graph.AddSubGroups(definition, assistant, panels);
            _graph.AddSubGroups(assistant, display);
            _graph.AddSubGroups(display, size);
            var inch = ProductDefinitionFactory.CreateOptionList("Inch");
            _graph.AddOptions(size, inch);
            _graph.AddOptionValues(inch, new[] { new OptionListValue("12", "12", true, true), new OptionListValue("15", "15", true, true) });
            foreach (var type in new[] { new[] { "PanelIpc277E", "12" }, new[] { "PanelIpc477E", "12,15" } })
            {
                var productType = ProductDefinitionFactory.CreateGroup(type[0]);
                productType.ProductType = true;
                productType.SetProperty(InchKey, type[1]);
                _graph.AddSubGroups(panels, productType);
            }

            _model = new ConfigurationWizardAssistentModel(null, _graph, null, null);
            _display = new GroupViewModel(display, _model);
            var sizeViewModel = new GroupViewModel(size, _model);
            _display.SubGroups.Add(sizeViewModel);
            foreach (var value in new[] { "12", "15" })
            {
                var option = new BooleanOption(value, string.Empty, string.Empty) { Name = value };
                option.Properties.Add("AssistantValueKey", InchKey);
                sizeViewModel.SelectionOptionList.Add(new SelectionOptionViewModel(option, _model) { UpdateFilterResult = () => _filterUpdates++ });
            }
        }

        private ObservableCollection<SelectionOptionViewModel> Options => _display.SubGroups[0].SelectionOptionList;

        private int Count() => _model.GetFilteredDeviceTypesCount(_filter, ConfigurationWizardAssistentHelper.GetFilterItems(new[] { _display }).ToList());

        [Fact]
        public void ChosenFilters_NarrowTheDeviceTypes_AndMarkTheirCategory()
        {
            Assert.Equal(2, Count());

            Options[1].Value = bool.TrueString;
            Assert.Equal(1, _filterUpdates);
            Assert.Equal(1, Count());
            Assert.Equal("Inch", ConfigurationWizardAssistentHelper.GetOptionFromFilterSetting(Options[1].Option, _graph).Name);

            var categories = new ObservableCollection<GroupViewModel> { _display };
            ConfigurationWizardAssistentHelper.SetOptionsSelected(categories);
            Assert.True(_display.SubGroups[0].OptionsSelected);
            Assert.True(_display.OptionsSelected);

            // Clearing the choice widens the result again and forgets the check state.
            Options[1].LastCheckState = true;
            Options[1].Value = null;
            Assert.False(Options[1].LastCheckState);
            Assert.Equal(2, Count());
            ConfigurationWizardAssistentHelper.SetOptionsSelected(categories);
            Assert.False(_display.OptionsSelected);
        }

        [Fact]
        public void OnlyATrueBooleanOrAGivenNumberCountsAsChosen_AndAMissingGraphIsRefused()
        {
            Options[0].Value = "true";
            Assert.False(ConfigurationWizardAssistentHelper.OptionHasValue(Options[0]));

            var spinner = new SelectionOptionViewModel(new SpinnerOption("ASS.SA.1"), _model);
            Assert.False(ConfigurationWizardAssistentHelper.OptionHasValue(spinner));
            Assert.True(ConfigurationWizardAssistentHelper.OptionHasValue(new SelectionOptionViewModel(new ListOption("ASS.SA.2"), _model)));

            Assert.Throws<ConfigurationWizardAssistentException>(() =>
                ConfigurationWizardAssistentHelper.GetInitialIpcArticleMlfb("PanelIpc277E", null, Enumerable.Empty<Business.Model.IBusinessObject>(), null, null));
        }
    }
}
