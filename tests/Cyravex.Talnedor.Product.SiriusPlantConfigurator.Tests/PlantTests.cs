/*
 * Tests the SIRIUS plant configurator's global settings without product data: the factory gets
 * null services, and after each option change the tests rerun the global settings workflow and
 * then the pages visibility workflow. Describe fills the six descriptive settings with one text
 * each, giving the category and voltage option a chosen catalogue id, and Pages reads the
 * visibility of the five feeder pages. The tests trace which settings and pages appear for the
 * load feeder type, overload relay type, voltage and preassembly. They also check how catalogue
 * values are read from chosen texts and how a connector is picked.
 */
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global;
using Newtonsoft.Json;
using Xunit;
using Settings = Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers.GlobalSettingsStructureHelper;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Tests
{
    /// <summary>
    /// The plant's global settings and the feeder pages they open, as the factory builds the model
    /// and its workflows run after each change, in the factory's order. The choosers that turn each open page into
    /// its article read the SIRIUS product definition graphs through 003's ConfigurationWizardService
    /// and 035's XmlProductService (still being written); the device creation of ResultCalculator
    /// and the actions that fill the settings from the choosers wait for them.
    /// </summary>
    public class PlantTests
    {
        /// <summary>
        /// The factory gets no services; each test instance builds its own model from it.
        /// </summary>
        private readonly SiriusPlantConfiguratorFactory _factory = new SiriusPlantConfiguratorFactory(null, null, null, null, null, null);
        private readonly IGraph _model;

        public PlantTests()
        {
            _model = _factory.CreateRootGraph();
            // The workflows run once on the fresh model, so every test starts from the state they
            // produce.
            Run();
        }

        private void Run()
        {
            // Global settings are worked out first, then page visibility; null is passed for the
            // changed nodes.
            new GlobalSettingsWorkflow().Execute(_model, null);
            new PagesVisibilityWorkflow(null, null).Execute(_model, null);
        }

        private void Set<T>(UserSelectionConfiguratorOptionalValue<T> option, T value)
        {
            // Stands for one user change: set the value, then rerun both workflows.
            option.Value = value;
            Run();
        }

        private void Describe(string voltageCatId)
        {
            foreach (var option in new[] { Settings.GetCategoryAndVoltageOption(_model), Settings.GetCurrentOption(_model), Settings.GetPowerOption(_model), Settings.GetControlSupplyVoltageTypeOption(_model), Settings.GetControlSupplyVoltageOption(_model), Settings.GetConnectionTypeOption(_model) })
            {
                // Only the category and voltage option takes the given catalogue id; every other
                // option gets its name plus "Id".
                var catId = option.Name == "CategoryAndVoltage" ? voltageCatId : option.Name + "Id";
                // Each option offers exactly one text, "<name> text", and that text is chosen, so
                // its catalogue id sits at the same position, the first.
                option.AvailableValues = new ScalarTypeList<string> { option.Name + " text" };
                option.CatIds = new ScalarTypeList<string> { catId };
                // Set reruns both workflows after each option, so the six options are filled one
                // after another with the workflows run between them.
                Set(option, option.Name + " text");
            }
        }

        private bool[] Pages()
        {
            // Order: contactor, motor circuit breaker, combination, electronic overload relay,
            // thermal overload relay.
            return new[] { ContactorStructureHelper.GetPage(_model), MotorCircuitBreakerStructureHelper.GetPage(_model), CombinationStructureHelper.GetPage(_model), ElectronicOverloadRelayStructureHelper.GetPage(_model), ThermalOverloadRelayStructureHelper.GetPage(_model) }.Select(page => page.Visible).ToArray();
        }

        [Fact]
        public void DirectFeederWithThermalRelay_OpensTheContactorBreakerAndRelayPages()
        {
            // Before any setting is described, no feeder page is open, and neither the control
            // supply voltage nor the load feeder type is shown.
            Assert.Equal(new[] { false, false, false, false, false }, Pages());
            Assert.False(Settings.GetControlSupplyVoltageOption(_model).Visible || Settings.GetLoadFeederTypeOption(_model).Visible);

            Describe(Constants.MainArticleSelection.VoltageIec.Ac3400V);
            // With all six descriptive settings filled at 400 V, the load feeder type is offered.
            Assert.True(Settings.GetLoadFeederTypeOption(_model).Visible);
            Set(Settings.GetLoadFeederTypeOption(_model), Constants.LoadFeederTypeDirect);

            Assert.True(Settings.GetPreassembledOption(_model).Visible);
            Assert.False(Settings.GetPreassembledOption(_model).Value);
            Assert.True(Settings.GetConnectorOption(_model).Visible);
            // A direct feeder starts with no overload relay, so only the contactor and breaker
            // pages open.
            Assert.Equal(Constants.OverloadRelayTypeNone, Settings.GetOverloadRelayTypeOption(_model).Value);
            Assert.Equal(new[] { true, true, false, false, false }, Pages());

            Set(Settings.GetOverloadRelayTypeOption(_model), Constants.OverloadRelayTypeThermic);
            // A thermal relay adds the thermal relay page; switching to electronic swaps it for
            // the electronic relay page.
            Assert.Equal(new[] { true, true, false, false, true }, Pages());
            Set(Settings.GetOverloadRelayTypeOption(_model), Constants.OverloadRelayTypeElectric);
            Assert.Equal(new[] { true, true, false, true, false }, Pages());
        }

        [Fact]
        public void PreassemblyOnlyAt400V_AndStarTriangleOrPreassemblyDropTheConnector()
        {
            Describe(Constants.MainArticleSelection.VoltageIec.Ac3230V);
            Set(Settings.GetLoadFeederTypeOption(_model), Constants.LoadFeederTypeDirect);
            // At 230 V the preassembled option is hidden while the connector stays available.
            Assert.False(Settings.GetPreassembledOption(_model).Visible);
            Assert.True(Settings.GetConnectorOption(_model).Visible);

            Describe(Constants.MainArticleSelection.VoltageIec.Ac3400V);
            Set(Settings.GetOverloadRelayTypeOption(_model), Constants.OverloadRelayTypeThermic);
            Set(Settings.GetConnectorOption(_model), true);
            // Assigned directly instead of through Set, so only the global settings workflow below
            // runs on it.
            Settings.GetPreassembledOption(_model).Value = true;
            new GlobalSettingsWorkflow().Execute(_model, null);
            // Preassembly hides and clears the connector, and it also hides the overload relay
            // option and puts it back to none.
            Assert.False(Settings.GetConnectorOption(_model).Visible || Settings.GetConnectorOption(_model).Value);
            Assert.False(Settings.GetOverloadRelayTypeOption(_model).Visible);
            Assert.Equal(Constants.OverloadRelayTypeNone, Settings.GetOverloadRelayTypeOption(_model).Value);

            // Star-triangle hides and clears preassembly, keeps the connector hidden, and shows
            // the overload relay option again.
            Settings.GetLoadFeederTypeOption(_model).Value = Constants.LoadFeederTypeStarTriangle;
            new GlobalSettingsWorkflow().Execute(_model, null);
            Assert.False(Settings.GetPreassembledOption(_model).Visible || Settings.GetPreassembledOption(_model).Value);
            Assert.False(Settings.GetConnectorOption(_model).Visible);
            Assert.True(Settings.GetOverloadRelayTypeOption(_model).Visible);
        }

        [Fact]
        public void DirectFeederAt400V_NeedsThePreassemblyAnswered()
        {
            // A fresh model on which no workflow has run, so the preassembled option has never
            // been answered.
            var model = _factory.CreateRootGraph();
            foreach (var option in new[] { Settings.GetCategoryAndVoltageOption(model), Settings.GetCurrentOption(model), Settings.GetPowerOption(model), Settings.GetControlSupplyVoltageTypeOption(model), Settings.GetControlSupplyVoltageOption(model), Settings.GetConnectionTypeOption(model) })
            {
                option.AvailableValues = new ScalarTypeList<string> { "400 V" };
                // Every option gets the 400 V catalogue id, so whichever option the voltage is
                // read from, it reads 400 V.
                option.CatIds = new ScalarTypeList<string> { Constants.MainArticleSelection.VoltageIec.Ac3400V };
                option.Value = "400 V";
            }
            Settings.GetLoadFeederTypeOption(model).Value = Constants.LoadFeederTypeDirect;

            // A direct feeder at 400 V with preassembly unanswered makes the workflow throw.
            Assert.Throws<SiriusPlantConfiguratorException>(() => new GlobalSettingsWorkflow().Execute(model, null));
        }

        [Fact]
        public void CatValuesAndCurrents_AreReadFromTheChosenText()
        {
            var current = Settings.GetCurrentOption(_model);
            current.AvailableValues = new ScalarTypeList<string> { "9 A", "12,5 A" };
            current.CatIds = new ScalarTypeList<string> { "9", "12,5" };
            // Texts and catalogue ids match by position: "12,5 A" is second, so its id is "12,5".
            current.Value = "12,5 A";

            // Without an argument the chosen value's text is looked up; with one, the given text
            // is looked up; a text that is not offered throws.
            Assert.Equal("12,5", current.GetCatValue());
            Assert.Equal("9", current.GetCatValue("9 A"));
            Assert.Throws<SiriusPlantConfiguratorException>(() => current.GetCatValue("16 A"));
            // The comma-written id "12,5" reads as 12.5 amperes, both through the settings helper
            // and in a connector search.
            Assert.Equal(12.5, Settings.GetCurrentOptionDoubleValue(current));
            Assert.Equal(12.5, new ConnectorSearchObject("Screw", "Screw", "S0", "S0", null, current).CurrentInAmpere);
        }

        [Fact]
        public void TheConnector_IsTheFirstOneMatchingAllFiveCriteria()
        {
            // Three connectors, tried in list order.
            var connectors = JsonConvert.DeserializeObject<SiriusConnectors>(@"{ ""Connectors"": [
                { ""Mlfb"": ""A"", ""ContactorSizes"": [""S00""], ""ProtectorSizes"": [""S00""], ""ContactorConnectionTypes"": [""Screw""], ""ProtectorConnectionTypes"": [""Screw""], ""VoltageTypes"": [""AC""] },
                { ""Mlfb"": ""B"", ""ContactorSizes"": [""S00"", ""S0""], ""ProtectorSizes"": [""S0""], ""ContactorConnectionTypes"": [""Screw""], ""ProtectorConnectionTypes"": [""Screw"", ""Spring""], ""VoltageTypes"": [""AC"", ""DC""] },
                { ""Mlfb"": ""C"", ""ContactorSizes"": [""S0""], ""ProtectorSizes"": [""S0""], ""ContactorConnectionTypes"": [""Screw""], ""ProtectorConnectionTypes"": [""Spring""], ""VoltageTypes"": [""DC""] } ] }");
            var voltageType = Settings.GetControlSupplyVoltageTypeOption(_model);
            // The voltage type criterion is read from this option.
            voltageType.Value = "DC";

            // Trace for contactor connection Screw, protector connection Spring, both sizes S0,
            // DC: A fails on size S0; B matches all five; C also matches but comes after B, so B
            // is returned.
            Assert.Equal("B", connectors.GetRightConnector(new ConnectorSearchObject("Screw", "Spring", "S0", "S0", voltageType, null)).Mlfb);
            // No connector lists Spring as a contactor connection type, so the search returns
            // null.
            Assert.Null(connectors.GetRightConnector(new ConnectorSearchObject("Spring", "Spring", "S0", "S0", voltageType, null)));
        }
    }
}
