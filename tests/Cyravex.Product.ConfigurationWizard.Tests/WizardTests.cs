using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Product.ConfigurationWizard.Core;
using Cyravex.Product.ConfigurationWizard.ViewModels;
using Xunit;

namespace Cyravex.Product.ConfigurationWizard.Tests
{
    /// <summary>
    /// MasterViewModel.Refresh cannot run under Mono (its CheckData names WPF's MessageBox enums),
    /// so the wizard is driven from its root group, as the master builds it in Init.
    /// </summary>
    public class WizardTests
    {
        private readonly Wizard _wizard = new Wizard();
        private readonly GroupViewModel _root;

        public WizardTests()
        {
            Env.Init();
            _root = new GroupViewModel(_wizard.Model(), _wizard.Root, null);
        }

        private ValueViewModel Value(int group, string name) => _root.Groups[group].Options[0].OptionListValues.Single(v => v.OptionInternalName == name);

        [Fact]
        public void ChoosingValues_BuildsTheArticlesForTheProduct()
        {
            Assert.Equal(new[] { "Colour", "Extras" }, _root.Groups.Select(g => g.Group.Name));

            Value(0, "red").IsSelected = true;
            Value(1, "6ES7-2").ValueCount = 3;

            Assert.True(Value(1, "6ES7-2").IsSelected);
            Assert.Equal(new[] { "red", "6ES7-2", "6ES7-2", "6ES7-2" }, _wizard.Created.Select(a => a.Mlfb));
        }

        [Fact]
        public void AnIncompleteGroup_HoldsTheMasterUntilAValueIsChosen()
        {
            var master = new MasterViewModel(null, _wizard.Service, null, null);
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
            Assert.True(ConfigurationWizardHelper.GetOptionValueSelectionState(_wizard.Model(), null, _wizard.CableOption));
            ValueViewModel cable = Value(1, "6ES7-1");
            cable.IsSelected = true;
            Assert.Equal(new[] { "6ES7-1" }, _wizard.Created.Select(a => a.Mlfb));
            Assert.False(ConfigurationWizardHelper.GetOptionValueSelectionState(_wizard.Model(), null, _wizard.CableOption));

            _wizard.CableOption.SetProperty("SelectionMode", "Any");
            Assert.Throws<ConfigurationWizardException>(() => cable.IsSelected = false);
        }

        [Fact]
        public void InTheAssistent_AnEditIsAnnouncedInsteadOfBuildingArticles()
        {
            IBusinessObject changed = null;
            ConfigurationWizardHelper.OptionValueChanged += value => changed = value;
            var root = new GroupViewModel(_wizard.Model(true), _wizard.Root, null);
            root.Groups[0].Options[0].OptionListValues.Last().IsSelected = true;

            Assert.Equal("blue", changed.Name);
            Assert.Null(_wizard.Created);

            ConfigurationWizardHelper.CleanHelper();
            changed = null;
            ConfigurationWizardHelper.RaiseOptionChanged(_wizard.Root);
            Assert.Null(changed);
        }
    }
}
