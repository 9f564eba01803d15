/*
 * Tests PlantConfiguratorRepairer on a plant configuration device whose stored user selections
 * still use the old separate module lists. The constructor builds a new SolutionGraph with one
 * solution, one project and the device. The test writes an old-style UserSelections string, runs
 * the repair action returned for version "1.0" and reads the selections back through
 * UserSelectionPersistenceHelper. It checks that the plant and each unit end up with one numbered
 * module list, each entry tagged with its former table as ModuleScope, and that a second check
 * finds nothing left to repair.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Xunit;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Tests
{
    /// <summary>
    /// A project of an older version is opened: its plant configurations' module lists are
    /// repaired as the solution graph repair service runs them. The configurator's pages run on
    /// the user selection engine's WPF views and wait for the dialog service.
    /// </summary>
    public class RepairerTests
    {
        /// <summary>
        /// A fresh graph for each test instance, not one from a container, so nothing carries over
        /// between tests.
        /// </summary>
        private readonly ISolutionGraph _graph = new SolutionGraph();
        private readonly Device _plant;

        public RepairerTests()
        {
            var solution = SolutionFactory.CreateSolution("Plant");
            _graph.Add(solution);
            var project = SolutionFactory.CreateProject("Line");
            _graph.Add(solution, project);
            _plant = _graph.CreateDevice(project, "Plant", "PlantConfiguration");
        }

        [Fact]
        public void OpeningAnOldProject_MergesTheModuleListsIntoOneNumberedListOfThePlantAndOfEachUnit()
        {
            // Stored as semicolon-separated key:value pairs. IoModules.0 and FailsafeModules.0
            // become Modules.0 and Modules.1. IoModules.1 has an empty article number and leaves
            // no entry, so the merged count is 2.
            _plant.SetProperty("UserSelections",
                "PlantConfiguration.CentralModules.IoModules.0.ModuleMlfb:6ES7521-1BL00-0AB0;PlantConfiguration.CentralModules.IoModules.0.Count:2;" +
                "PlantConfiguration.CentralModules.IoModules.1.ModuleMlfb:;" +
                "PlantConfiguration.CentralModules.FailsafeModules.0.ModuleMlfb:6ES7526-1BH00-0AB0;" +
                "PlantConfiguration.DecentralModules.Units.0.UnitOtherModules.2.ModuleMlfb:6ES7131-6BF01-0BA0;", true);

            // MustRepairSolutionGraph returns the repair as an action, called at once here. When
            // nothing needs repair it returns null, as the last assert checks.
            PlantConfiguratorRepairer.MustRepairSolutionGraph(_graph, "1.0")();

            // Turned into a dictionary for lookups by key; a key stored twice would make
            // ToDictionary throw.
            var selections = UserSelectionPersistenceHelper.GetUserSelections(_plant, null, "UserSelections").ToDictionary(pair => pair.Key, pair => pair.Value);
            Assert.Equal("6ES7521-1BL00-0AB0", selections["PlantConfiguration.CentralModules.Modules.0.ModuleMlfb"]);
            Assert.Equal("2", selections["PlantConfiguration.CentralModules.Modules.0.Count"]);
            Assert.Equal("PlantConfigurator.TableNames.IoModules", selections["PlantConfiguration.CentralModules.Modules.0.ModuleScope"]);
            Assert.Equal("6ES7526-1BH00-0AB0", selections["PlantConfiguration.CentralModules.Modules.1.ModuleMlfb"]);
            Assert.Equal("PlantConfigurator.TableNames.FailsafeModules", selections["PlantConfiguration.CentralModules.Modules.1.ModuleScope"]);
            Assert.Equal("2", selections["PlantConfiguration.CentralModules.Modules"]);
            Assert.DoesNotContain(selections.Keys, key => key.Contains("IoModules") || key.Contains("FailsafeModules") || key.Contains("OtherModules"));

            // A unit's modules are numbered per unit.
            Assert.Equal("6ES7131-6BF01-0BA0", selections["PlantConfiguration.DecentralModules.Units.0.UnitModules.0.ModuleMlfb"]);
            // The old index 2 is not kept: UnitOtherModules.2 becomes UnitModules.0, since
            // numbering restarts at 0 within the unit.
            Assert.Equal("PlantConfigurator.TableNames.OtherModules", selections["PlantConfiguration.DecentralModules.Units.0.UnitModules.0.ModuleScope"]);
            Assert.Equal("1", selections["PlantConfiguration.DecentralModules.Units.0.UnitModules"]);

            // Repaired once, nothing is left to repair.
            Assert.Null(PlantConfiguratorRepairer.MustRepairSolutionGraph(_graph, "1.0"));
        }
    }
}
