/*
 * Configures a SIRIUS contactor device through the configurator factory and processor, built over
 * services from the shared test container. Each test gets a new device and builds the model with
 * Load, which loads the saved choice and runs all triggered actions. The test then sets options
 * and hands each change to the processor, which runs the actions for that change and returns the
 * resulting articles. Saving through the persistence manager writes those articles and a device
 * property onto the device in the shared graph.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Xunit;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Tests
{
    /// <summary>
    /// A SIRIUS device configured as SiriusDeviceFactory's core runs it, beneath the core itself
    /// (055's UserSelectionConfiguratorCore) and beneath the module choosers (popups): the
    /// configurator factory over the device's product definition graph, the saved choice loaded, all
    /// triggered actions run, then those of each change.
    /// </summary>
    public class SiriusConfiguratorTests
    {
        private const string Contactor = "3RT2015-1AP01";
        /// <summary>
        /// Each test instance gets a device in a new project of the shared graph, so tests do not
        /// see each other's devices.
        /// </summary>
        private readonly Device _device = Services.NewDevice("Contactor");
        private readonly SiriusConfiguratorFactory _factory;
        private readonly SiriusModelInitializer _initializer;
        private readonly UserSelectionConfiguratorProcessor _processor;

        public SiriusConfiguratorTests()
        {
            var wizard = Services.Get<IConfigurationWizardService>();
            // The initializer and the factory share the wizard and product service singletons;
            // SiriusModel gets null as its last argument.
            _initializer = new SiriusModelInitializer(new SiriusModel(wizard, Services.Get<IProductService>(), null));
            _factory = new SiriusConfiguratorFactory(wizard, Services.Get<IProductService>(), _initializer, _device);
            // The processor runs the factory's triggered actions and collects the articles from
            // its article actions.
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);
        }

        private static ISolutionGraph Graph => Services.Get<ISolutionGraph>();

        private SiriusPersistenceManagerWithActions Persistence() =>
            new SiriusPersistenceManagerWithActions(Services.Get<ILogger>(), _device, new FactoryUserSelectionService(Services.Get<IProductService>(), Graph, _device));

        private IGraph Load()
        {
            var model = _factory.CreateRootGraph();
            // Load must report success even on a new device on which nothing has been saved yet.
            Assert.True(Persistence().Load(model, _initializer));
            // Runs every triggered action once over the loaded model.
            _processor.ExecuteAll(model);
            return model;
        }

        [Fact]
        public void AContactorPluggedIntoTheMainSlot_IsTheDevicesArticle_AndTheSavedChoiceGivesItAgain()
        {
            var model = Load();
            // Five slots in this order, with the main module slot first.
            Assert.Equal(new[] { "MainModule", "3RT1_2", "3RT1_3", "3RT2_2", "3RT2_3" }, StructureHelper.GetAllSlots(model).Select(slot => StructureHelper.GetSlotName(model, slot)));
            var main = StructureHelper.GetMainModuleMlfbOption(model);
            main.Value = Contactor;
            // ModelChanged runs the actions for the changed option and returns the articles, here
            // the contactor once.
            var articles = _processor.ModelChanged(model, main).ToList();
            Assert.Equal(new[] { Tuple.Create(Contactor, 1) }, articles);
            Persistence().Save(model, articles);

            Assert.Equal(new[] { Contactor }, Graph.GetArticles(_device).Select(article => article.Mlfb));
            // Saving also sets the device's IsSymmetric property to true.
            Assert.Equal(true, _device.GetProperty("IsSymmetric"));
            // Loading the saved choice again yields the same article list.
            Assert.Equal(articles, _processor.GetArticles(Load()));
        }

        [Fact]
        public void AnAccessoryTheContactorDoesNotAllow_IsDroppedFromItsSlotAndFromTheLooseAccessories()
        {
            const string auxiliarySwitch = "3RH2911-1HA11";
            var model = Load();
            var main = StructureHelper.GetMainModuleMlfbOption(model);
            main.Value = Contactor;
            // The returned articles are ignored; the call makes the contactor's actions run before
            // the accessories are added.
            _processor.ModelChanged(model, main);
            var loose = StructureHelper.GetLooseAccessoriesList(model);
            var element = UserSelectionConfiguratorListHelper.AddNewListElement(model, loose, _initializer);
            StructureHelper.GetLooseAccessoryMlfbOption(model, element).Value = auxiliarySwitch;
            var slot = StructureHelper.GetMlfbOption(model, StructureHelper.GetSlot(model, "3RT2_2"));
            slot.Value = auxiliarySwitch;

            // Only the contactor remains: the auxiliary switch is taken out of the slot, which is
            // left without a value, and its loose accessory row is dropped.
            Assert.Equal(new[] { Tuple.Create(Contactor, 1) }, _processor.ModelChanged(model, slot));
            Assert.False(slot.HasValue);
            Assert.Empty(UserSelectionConfiguratorListHelper.GetOrderedChildren(model, loose));
        }
    }
}
