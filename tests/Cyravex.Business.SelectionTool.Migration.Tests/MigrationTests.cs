/*
 * Tests the migration rules and the option model they fill. Each engine test loads rules,
 * registers the graph and product catalogue as globals, and adds the graph's devices to the
 * engine. It then creates the option-groups fact and fires rules by phase, reading the results
 * from that fact or from the engine's migration candidates. The other tests drive the option types
 * directly: single-selection lists, ordered groups with nested lookups, and the candidate store
 * keyed by source device.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Global;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Rule;
using Xunit;

namespace Cyravex.Business.SelectionTool.Migration.Tests
{
    public class MigrationTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts from its own graph with one
        /// solution and exactly one project.
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Old", "Plant");

        /// <summary>
        /// Single() throws unless the graph holds exactly one project, so every device lands in
        /// "Plant".
        /// </summary>
        private Device AddDevice(string name, string type) => _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), name, type);

        [Fact]
        public void OptionsPhaseOffersTargetAndRestrictionsForAnOldS7300Station()
        {
            var engine = new RulesEngine();
            // ToList enumerates the rule sequence, so an unsupported device type fails here; the
            // "S7_200" call at the end of the test is expected to throw MigrationException this
            // way.
            MigrationRuleHelper.GetRulesForDeviceType("S7_300").ToList().ForEach(engine.AddRule);
            engine.AddGlobal(_graph);
            engine.AddGlobal(Catalogue.Products);
            MigrationRuleHelper.AddDevicesToMigrationEngine(engine, new[] { AddDevice("Line 1", "S7_300") });
            // The fact is created before firing and read afterwards, so the options phase writes
            // its groups into this object.
            var options = MigrationRuleHelper.CreateOptionGroupsFact(engine);

            // OptionsOnly produces option defaults but no migration candidates, as the assertions
            // below expect.
            MigrationRuleHelper.FireAllRules(engine, FireRulesTypes.OptionsOnly);

            // One group is expected, holding S7-1500 as the default target, horizontal
            // orientation, no width limit and a header group as its last entry.
            var general = options.OptionGroups.Single();
            var target = (SingleSelectionListOption)general.GetIdentifiable(Ids.S7300_MigrationTargetChoice);
            Assert.Equal(Ids.S7300_MigrationTarget_S71500, target.SelectedOption.Id);
            Assert.IsType<HeaderOptionGroup>(general.Identifiables.Last());
            Assert.Equal(Ids.MigrationOption_Orientation_Horizontal, ((SingleSelectionListOption)general.GetIdentifiable(Ids.MigrationOption_OrientationChoice)).SelectedOption.Id);
            // A null IntegerOption value stands for no maximum width being set.
            Assert.Null(((IntegerOption)general.GetIdentifiable(Ids.MigrationOption_MaxDeviceWidth)).Value);
            // Without a migration phase the candidates are null rather than an empty collection.
            Assert.Null(MigrationRuleHelper.GetMigrationCandidates(engine));
            Assert.Throws<MigrationException>(() => MigrationRuleHelper.GetRulesForDeviceType("S7_200").ToList());
        }

        [Fact]
        public void OptionsPhaseOffersTheMigratedDeviceName()
        {
            var engine = new RulesEngine();
            // Only the name rule is loaded, so the assertion isolates what that rule contributes.
            engine.AddRule(new MigratedDeviceNameRule());
            engine.AddGlobal(_graph);
            engine.AddGlobal(Catalogue.Products);
            engine.AddGlobal(new CultureInfo("en"));
            MigrationRuleHelper.AddDevicesToMigrationEngine(engine, new[] { AddDevice("Line 1", "S7_300") });
            var options = MigrationRuleHelper.CreateOptionGroupsFact(engine);

            MigrationRuleHelper.FireAllRules(engine, FireRulesTypes.OptionsOnly);

            var name = (TextOption)options.OptionGroups.Single().GetIdentifiable(Ids.MigrationOption_MigratedDeviceName);
            // Only the prefix is checked, so the rule may add text after the source device name.
            Assert.StartsWith("Line 1", name.Value);
        }

        [Fact]
        public void AnS7300TargetMigratesOnlyTheS7300Stations()
        {
            var engine = new RulesEngine();
            MigrationRuleHelper.GetRulesForDeviceType("S7_300").ToList().ForEach(engine.AddRule);
            engine.AddGlobal(_graph);
            engine.AddGlobal(Catalogue.Products);
            // This test registers more globals than the options-only tests: an info manager, a
            // logger writing under the base directory, a culture, and a MigratedSolutionGraphFact
            // asserted up front.
            engine.AddGlobal(new InfoManager());
            engine.AddGlobal(new Logger(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), "1"));
            engine.AddGlobal(new CultureInfo("en"));
            engine.Assert(new MigratedSolutionGraphFact());
            var station = AddDevice("Line 1", "S7_300");
            // Only S7_300 rules are loaded, so the ET200_M device is expected to produce no
            // candidate.
            MigrationRuleHelper.AddDevicesToMigrationEngine(engine, new[] { station, AddDevice("Remote", "ET200_M") });
            MigrationRuleHelper.CreateOptionGroupsFact(engine);

            MigrationRuleHelper.FireAllRules(engine, FireRulesTypes.OptionsOnly);
            // The two phases fire in sequence: options first, then device migration on the same
            // engine.
            MigrationRuleHelper.FireAllRules(engine, FireRulesTypes.MigrateDevices);

            // Single() fails if the ET200_M device also produced a candidate, and Same checks that
            // the candidate points to the original station object.
            Assert.Same(station, MigrationRuleHelper.GetMigrationCandidates(engine).Single().Source);
        }

        [Fact]
        public void ListKeepsOneSelection()
        {
            var list = MigrationFactory.CreateSingleSelectionListOption(Ids.ET200M_MigrationTargetChoice, "Target");
            var first = MigrationFactory.CreateSelectionOption(Ids.ET200M_MigrationTarget_ET200MP, "MP");
            var second = MigrationFactory.CreateSelectionOption(Ids.ET200S_MigrationTarget_ET200SP, "SP");
            // Both items are flagged before they are added, and AddValues is expected to keep only
            // the first as the selection.
            first.IsSelected = second.IsSelected = true;
            list.AddValues(first, second);
            Assert.Same(first, list.SelectedOption);

            // Selecting an item that is already in the list clears the previous item's flag, so at
            // most one stays selected.
            second.IsSelected = true;
            Assert.False(first.IsSelected);
            Assert.Same(second, list.SelectedOption);
        }

        [Fact]
        public void ListSelectionCanBeCleared()
        {
            var list = MigrationFactory.CreateSingleSelectionListOption(Ids.ET200M_MigrationTargetChoice, "Target");
            var first = MigrationFactory.CreateSelectionOption(Ids.ET200M_MigrationTarget_ET200MP, "MP");
            var second = MigrationFactory.CreateSelectionOption(Ids.ET200S_MigrationTarget_ET200SP, "SP");
            first.IsSelected = true;
            list.AddValues(first, second);

            // Clearing the flag on the selected item leaves the list with no selection instead of
            // falling back to another item.
            first.IsSelected = false;
            Assert.Null(list.SelectedOption);

            list.SelectedOption = second;
            // Assigning null through the list also clears the item's own flag, so list and items
            // stay consistent in both directions.
            list.SelectedOption = null;
            Assert.False(second.IsSelected);
            Assert.Null(list.SelectedOption);
        }

        [Fact]
        public void GroupsSortTheirOptionsAndLookupsReachIntoLists()
        {
            var group = MigrationFactory.CreateOptionGroup(Ids.General_Group, "General");
            var header = MigrationFactory.CreateHeaderOptionGroup(Ids.MigrationOption_OtherRestrictions_Group, "Restrictions");
            var flag = MigrationFactory.CreateBooleanOption(Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp, "Temp", true);
            var list = MigrationFactory.CreateSingleSelectionListOption(Ids.MigrationOption_OrientationChoice, "Orientation");
            list.AddValues(MigrationFactory.CreateSelectionOption(Ids.MigrationOption_Orientation_Vertical, "Vertical"));
            var name = MigrationFactory.CreateTextOption(Ids.MigrationOption_MigratedDeviceName, "Name", "x");
            // The second argument is a sort index: header 7, list 5, name 2.
            group.AddIdentifiable(header, 7);
            group.AddIdentifiable(list, 5);
            group.AddIdentifiable(name, 2);
            header.AddIdentifiable(flag);

            // The expected order (header, name, list) matches neither insertion order nor plain
            // ascending index, so this assertion fixes the group's own ordering rule.
            Assert.Equal(new TextIdentifiable[] { header, name, list }, group.Identifiables);
            // The list already uses this Id, so adding another option with it must throw: Ids are
            // unique within a group.
            Assert.Throws<ArgumentException>(() => group.AddIdentifiable(MigrationFactory.CreateTextOption(Ids.MigrationOption_OrientationChoice, "Copy", "x")));
            // The flag sits inside the header group inside the group, so GetBoolValue has to
            // search nested groups.
            Assert.True(new[] { group }.GetBoolValue(Ids.MigrationOption_PartiallyOptimized_AnalogWithTemp));
            // The Vertical value is found even though it lives inside the list, not directly in
            // the group.
            Assert.Equal(Ids.MigrationOption_Orientation_Vertical, group.GetIdentifiable(Ids.MigrationOption_Orientation_Vertical).Id);
            // An Id that is absent yields null rather than an exception.
            Assert.Null(group.GetIdentifiable(Ids.TEST_TextOption));

            ((TextIdentifiable)group).Dispose();
            // Disposing the group empties its children.
            Assert.Empty(group.Identifiables);
        }

        [Fact]
        public void NewCandidatesReplaceOnlyThoseOfTheirSourceDevice()
        {
            var fact = new MigratedSolutionGraphFact();
            var s7300 = AddDevice("A", "S7_300");
            var et200M = AddDevice("B", "ET200_M");
            // Each source device gets its own empty candidate graph.
            fact.AddMigrationCandidate(s7300, SolutionFactory.CreateGraph());
            fact.AddMigrationCandidate(et200M, SolutionFactory.CreateGraph());

            // Removal is filtered by source device, so the ET200_M candidate has to survive.
            fact.RemoveMigrationCandidatesForSourceDevice(s7300);

            Assert.Same(et200M, fact.MigrationCandidates.Single().Source);
        }
    }
}
