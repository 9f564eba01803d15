using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Factory;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Tests
{
    /// <summary>
    /// The SIRIUS configurator on the shipped data, in the program's container: offered for a contactor
    /// device (its device type in the IndustrialControls family), its core over the device (as
    /// SiriusDeviceFactory builds it) takes the contactor chosen in the main module chooser and then
    /// the accessory that the accessory chooser offers for the front slot, and puts both on the device.
    /// (SiriusModel.EditSlot shows the choosers as WPF popups, so the test plugs their choice as EditSlot
    /// does; the main module chooser's Finish names its auxiliary switch popup's view, so it is not accepted.)
    /// </summary>
    public class SiriusDataTests
    {
        /// <summary>Plugs the chooser's article in one transaction, as SiriusModel's slot editing does.</summary>
        private static void Plug(SiriusModel sirius, IUserSelectionConfiguratorCore core, ChooseModuleViewModel chooser, ArticleSelectionData article)
        {
            core.OpenTransaction();
            sirius.Plug(core, chooser.TargetSlot, article);
            core.CloseTransaction();
            chooser.Reset();
        }

        private static void Select(ChooseModuleViewModel chooser, string mlfb) => chooser.Articles.OfType<ArticleOptionValueViewModel>().Single(value => value.Mlfb == mlfb).Selected = true;

        [Fact]
        public void AContactorDevice_IsOfferedTheConfigurator_AndTakesTheChosenContactorAndAccessory()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            // The dialog service is WPF: the waiting popup gets none (the wizard service: tests/Shared/FactoryPlugins.cs).
            var logger = container.Resolve<ILogger>();
            container.RegisterType<IInfoWaitingPopUpService, InfoWaitingPopUpService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, logger));
            var waiting = container.Resolve<IInfoWaitingPopUpService>();
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var device = graph.CreateDevice(graph.CreateProject(solution, "Cabinet"), "Contactor_1", "Contactor");
            Assert.Equal("IndustrialControls", products.GetDeviceFamily("Contactor").Name);
            Assert.Contains("SiriusConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            // The device's core as SiriusDeviceFactory builds it; the choosers as SiriusModel's slot editing opens them.
            var wizard = container.Resolve<IConfigurationWizardService>();
            var sirius = new SiriusModel(wizard, products, null);
            var initializer = new SiriusModelInitializer(sirius);
            var users = new FactoryUserSelectionService(products, graph, device);
            var core = new UserSelectionConfiguratorCore(new SiriusPersistenceManagerWithActions(logger, device, users), container.Resolve<IChangeTrackingService>(),
                new SiriusConfiguratorFactory(wizard, products, initializer, device), initializer, container.Resolve<ITextAppComponent>(), container.Resolve<ICommercialService>(),
                waiting, container.Resolve<ILocaleAppComponent>(), null, users);
            var contactors = new ChooseMainModuleViewModel(core, wizard, products, null);
            contactors.Refresh();
            Select(contactors, "3RT2016-1AP01");
            // Its Finish names the auxiliary switch popup's view (WPF) and can't run under Mono: the chosen contactor is
            // plugged into the main module slot as that Finish hands it on when no auxiliary switch is needed.
            Plug(sirius, core, contactors, new ArticleSelectionData(contactors.Model.GetSelectedArticle().Mlfb, contactors.Model.GetGraphPathValues(),
                new[] { StructureHelper.GetSlotName(core.Model, contactors.TargetSlot) }));
            var accessories = new ChooseAccessoryViewModel(core, wizard, products, StructureHelper.GetSlot(core.Model, "3RT2_2"), null, SiriusDeviceFactory.GetAccessoryGroupId(device));
            accessories.Refresh();
            // The front slot takes the auxiliary switch; the surge suppressor goes to the other slot.
            Assert.Equal(new[] { "3RH2911-1AA10" }, accessories.Articles.OfType<ArticleOptionValueViewModel>().Select(value => value.Mlfb));
            Select(accessories, "3RH2911-1AA10");
            accessories.AcceptCommand.Execute();
            Plug(sirius, core, accessories, accessories.MainArticleData);

            Assert.Equal(new[] { "3RT2016-1AP01", "3RH2911-1AA10" }, graph.GetArticles(device).Select(article => article.Mlfb));
        }
    }
}
