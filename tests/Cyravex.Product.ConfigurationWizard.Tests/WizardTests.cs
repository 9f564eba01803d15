using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Product.ConfigurationWizard.Core;
using Cyravex.Product.ConfigurationWizard.ViewModels;
using Xunit;

namespace Cyravex.Product.ConfigurationWizard.Tests
{
    /// <summary>
    /// The wizard of the product family "Software" in the order list assistant (035's
    /// data/Software/Software.capd: the group "Root" with "Colour", a required list option red or blue,
    /// and "Extras", the article option "Cable" with an empty item and a shared count), its graph loaded
    /// by 003's ConfigurationWizardService as the master's CheckData loads it, driven from its start
    /// group as Init builds it (Refresh can't run under Mono: CheckData names WPF's MessageBox enums).
    /// The assistant lists the articles of the graph (the master's Articles).
    /// </summary>
    public class WizardTests
    {
        private static readonly DeviceFamily Family = new DeviceFamily("Software");
        private readonly IConfigurationWizardService _service = Env.Wizard();
        private readonly IXGraph _graph;
        private readonly ConfigurationWizardModel _model;
        private readonly GroupViewModel _root;

        public WizardTests()
        {
            _graph = _service.GetProductDefinitionGraph(Family, out _);
            _model = new ConfigurationWizardModel(_service, _graph, Family, "Free", true);
            _root = new GroupViewModel(_model, _service.GetStartGroup(_graph, Family), null);
        }

        private OptionViewModel Option(int group) => _root.Groups[group].Options.Single();

        private ValueViewModel Value(int group, string name) => Option(group).OptionListValues.Single(v => v.OptionInternalName == name);

        private IBusinessObject OptionOf(int group) => _service.GetOptions(_graph, _root.Groups[group].Group).Single();

        private string[] Articles() => _service.GetArticles(_graph).Select(a => a.Mlfb).ToArray();

        [Fact]
        public void ChoosingValues_BuildsTheArticlesForTheProduct()
        {
            Assert.Equal(new[] { "Colour", "Extras" }, _root.Groups.Select(g => g.Group.Name));

            Value(0, "red").IsSelected = true;
            Value(1, "6ES7-2").ValueCount = 3;

            Assert.Equal("red", ConfigurationWizardHelper.GetOptionValue(OptionOf(0)));
            Assert.True(Value(1, "6ES7-2").IsSelected);
            Assert.Equal(new[] { "6ES7-2", "6ES7-2", "6ES7-2" }, Articles());
        }

        [Fact]
        public void AnIncompleteGroup_HoldsTheMasterUntilAValueIsChosen()
        {
            var master = new MasterViewModel(null, _service, null, null);
            master.RootGroups.Add(_root);
            master.SelectedGroup = _root;
            master.SelectedGroup = _root.Groups[0];
            Assert.Same(_root.Groups[1], _root.Groups[0].OriginalNextSelectableGroup);
            Assert.Null(_root.Groups[0].NextSelectableGroup);
            Assert.Equal("incomplete", _root.GetState());

            master.SelectedGroup = _root.Groups[1];
            Assert.Same(_root.Groups[0], master.SelectedGroup);

            Value(0, "blue").IsSelected = true;
            _root.Groups[0].GoNextGroupAreaCommand.Execute();
            Assert.True(_root.Groups[1].IsSelected);
            master.SelectedGroup = _root.Groups[1];
            Assert.Same(_root.Groups[0], _root.Groups[1].BackSelectableGroup);
            Assert.Equal("complete", _root.GetState());
        }

        [Fact]
        public void SingleCountAndEmptyItems_FollowTheSelectionRules()
        {
            Assert.True(ConfigurationWizardHelper.GetOptionValueSelectionState(_model, null, OptionOf(1)));
            Value(1, "6ES7-2").ValueCount = 3;
            Value(1, "6ES7-1").IsSelected = true;
            Assert.Equal(new[] { "6ES7-1" }, Articles());

            Option(1).Refresh();
            Assert.Equal(new[] { false, true, false }, Option(1).OptionListValues.Select(v => v.IsSelected));
            Value(1, null).IsSelected = true;
            Assert.Empty(Articles());
        }

        [Fact]
        public void InTheAssistent_AnEditIsAnnouncedInsteadOfBuildingArticles()
        {
            // Building articles for the family, which is no device, would throw.
            IBusinessObject changed = null;
            ConfigurationWizardHelper.OptionValueChanged += value => changed = value;
            Value(0, "blue").IsSelected = true;
            Assert.Equal("blue", changed.Name);

            ConfigurationWizardHelper.CleanHelper();
            changed = null;
            ConfigurationWizardHelper.RaiseOptionChanged(_root.Group);
            Assert.Null(changed);
        }
    }
}
