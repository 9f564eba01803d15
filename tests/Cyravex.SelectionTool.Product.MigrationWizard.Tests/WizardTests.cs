using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Rules;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300;
using Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.Helper;
using Xunit;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Tests
{
    /// <summary>
    /// The wizard over a small plant with an old S7-300 station and an ET 200M. Its pages and the
    /// firing of 015's rules wait for the product service (035's XmlProductService, which the rules
    /// need as a global) and the locale component (LocaleAppComponent, behind the text component
    /// and the culture the engine is given), so the model and the rules engine are set up here as
    /// the master view model sets them up; the services the model only holds are not reached.
    /// </summary>
    public class WizardTests
    {
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Old", "Plant");

        private Device AddDevice(string name, string type) => _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), name, type);

        [Fact]
        public void TheEngine_HoldsTheRulesOfTheDevicesToMigrate()
        {
            var devices = new[] { AddDevice("Line 1", "S7_300"), AddDevice("Line 2", "S7_300"), AddDevice("Remote", "ET200_M") };
            var model = new MigrationWizardModel(devices, _graph, null, null, null, null, null, null, null);
            Assert.All(model.MigratableDevices, device => Assert.True(device.MigrateDevice));

            var infoManager = new InfoManager();
            var engine = new RulesEngine();
            engine.AddGlobal(infoManager);
            MigrationRuleHelper.AddRulesForDevices(model.Devices, engine);

            // Each device type's rules once, then the global rules and those that report the messages.
            Assert.Single(engine.Rules.OfType<S7300MigrationTargetRule>());
            Assert.Single(engine.Rules.OfType<Et200MCreateDeviceRule>());
            Assert.Single(engine.Rules.OfType<AllMigrationPostprocessingCompletedRule>());
            Assert.Single(engine.Rules.OfType<MigrationErrorToConstraintViolationsRule>());
            Assert.Equal(3 + 3 + MigrationRuleHelper.GlobalRules().Count() + 3, engine.Rules.Count());
            Assert.Same(infoManager, MigrationWizardHelper.GetInfoManager(engine));

            // A changed Profibus choice makes earlier results stale.
            var cleared = false;
            model.ClearMigrationResults += () => cleared = true;
            model.KeepProfibus = true;
            Assert.True(cleared);
        }

        [Fact]
        public void AnUnsupportedDeviceOrAnEngineWithoutInfoManager_IsRefused()
        {
            Assert.Throws<MigrationException>(() => MigrationRuleHelper.AddRulesForDevices(new[] { AddDevice("New", "S7_1500") }, new RulesEngine()));
            Assert.Throws<MigrationWizardException>(() => MigrationWizardHelper.GetInfoManager(new RulesEngine()));
            Assert.Throws<ArgumentNullException>(() => MigrationWizardHelper.GetInfoManager(null));
        }
    }
}
