using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Migration;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Migration.Rules;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.Et200M;
using Cyravex.Business.SelectionTool.Migration.Rules.Devices.S7300;
using Cyravex.Business.SelectionTool.Migration.Rules.Postprocessing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.Helper;
using Xunit;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Tests
{
    /// <summary>
    /// The wizard over a plant with an old S7-300 station, its model and rules engine built from the
    /// program's services as the master view model builds them. Waiting for 054's AppSettings (the
    /// program texts go through LocaleTextService to the editions service, which needs them): the
    /// firing of 015's rules (CpuUserAlternativeRule names its options by program texts), the pages
    /// (each names itself by a program text) and adding the result to the solution (the business
    /// command context of 017 needs the statistics service, which needs the settings too). The
    /// popup service shows WPF popups, which Mono can't load: the model holds none.
    /// </summary>
    public class WizardTests
    {
        private readonly ISolutionGraph _graph = Env.Get<ISolutionGraph>();
        private readonly Project _plant = Env.NewProject("Plant");

        private Device AddDevice(string name, string type) => _graph.CreateDevice(_plant, name, type);

        private MigrationWizardModel Model(params Device[] devices) => new MigrationWizardModel(devices, _graph, Env.Get<ILogger>(), Env.Get<IProductService>(),
            Env.Get<ITextAppComponent>(), Env.Get<IProductApplicationService>(), Env.Get<ILocaleAppComponent>(), Env.Get<IDeviceFactoryService>(), null);

        private static RulesEngine Engine(MigrationWizardModel model, InfoManager infoManager) => MigrationWizardHelper.GetRulesEngine(model.ProductService, model.SolutionGraph,
            model.LocaleAppComponent, Env.Get<ICalculationServiceLocator>(), model.TextAppComponent, model.Logger, infoManager, model.ProductApplicationService, model.DeviceFactoryService);

        /// <summary>An S7-300 station with its CPU and a digital input module.</summary>
        private Device AddStation()
        {
            var station = AddDevice("Station_1", "S7_300");
            var rack = S7300Helper.CreateRacks(_graph, station).Single();
            S7300Helper.CreateSlots(Env.Get<IProductService>(), _graph, rack);
            var slots = _graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            _graph.CreateModule(slots[0], "6ES7314-1AG14-0AB0");
            _graph.CreateModule(slots[1], "6ES7321-1BH02-0AA0");
            return station;
        }

        [Fact]
        public void AnOldStation_IsSetUpForMigration_WithTheProgramsServicesInTheEngine()
        {
            var station = AddStation();
            var model = Model(station);
            var infoManager = new InfoManager();
            var engine = Engine(model, infoManager);
            MigrationRuleHelper.AddRulesForDevices(model.Devices, engine);

            Assert.Same(infoManager, MigrationWizardHelper.GetInfoManager(engine));
            Assert.Contains(Env.Get<IProductService>(), engine.Globals);
            Assert.Contains(Env.Get<ICalculationServiceLocator>(), engine.Globals);
            Assert.Contains(Env.Get<ILocaleAppComponent>().CurrentCulture, engine.Globals);
            Assert.Single(engine.Facts.OfType<MigratedSolutionGraphFact>());
            Assert.Single(engine.Rules.OfType<S7300MigrationTargetRule>());

            // The options page: the station is the source; its general group is filled when the
            // rules fire, and firing them waits for the program texts (CpuUserAlternativeRule).
            var options = MigrationRuleHelper.CreateOptionGroupsFact(engine);
            MigrationRuleHelper.InsertFactIntoRulesEngine(engine, new ProfibusToProfinetFact(!model.KeepProfibus));
            var source = MigrationRuleHelper.AddDevicesToMigrationEngine(engine, model.MigratableDevices.Where(m => m.MigrateDevice).Select(m => m.Device).ToList());
            Assert.Equal(new[] { station }, source.Devices);
            Assert.Empty(options.OptionGroups.Single().Identifiables);
        }

        [Fact]
        public void TheEngine_HoldsTheRulesOfTheDevicesToMigrate_AndAChangedProfibusChoiceClearsTheResults()
        {
            var devices = new[] { AddDevice("Line 1", "S7_300"), AddDevice("Line 2", "S7_300"), AddDevice("Remote", "ET200_M") };
            var model = Model(devices);
            Assert.All(model.MigratableDevices, device => Assert.True(device.MigrateDevice));
            var engine = Engine(model, new InfoManager());
            MigrationRuleHelper.AddRulesForDevices(model.Devices, engine);

            // Each device type's rules once, then the global rules and those that report the messages.
            Assert.Single(engine.Rules.OfType<S7300MigrationTargetRule>());
            Assert.Single(engine.Rules.OfType<Et200MCreateDeviceRule>());
            Assert.Single(engine.Rules.OfType<AllMigrationPostprocessingCompletedRule>());
            Assert.Single(engine.Rules.OfType<MigrationErrorToConstraintViolationsRule>());
            Assert.Equal(3 + 3 + MigrationRuleHelper.GlobalRules().Count() + 3, engine.Rules.Count());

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
