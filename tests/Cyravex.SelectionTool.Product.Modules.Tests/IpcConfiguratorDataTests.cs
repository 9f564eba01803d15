using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Logging;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// The IPC configurator on the shipped data: offered for an IPC type of the IPC product file
    /// (data/Ipc/Ipc.capd, App.config's IpcCapdFile), whose type context gives the IPC's order number.
    /// </summary>
    public class IpcConfiguratorDataTests
    {
        [Fact]
        public void AnIpcOfTheProductFile_IsOfferedTheIpcConfigurator_AndItsTypeGivesTheOrderNumber()
        {
            var graph = Env.Container.Resolve<ISolutionGraph>();
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var device = graph.CreateDevice(graph.CreateProject(solution, "Ipcs"), "IPC_1", "BoxIpc227E");
            Assert.Contains("IpcConfigurator", Env.Container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var ipc = Env.Container.Resolve<IIpcService>();
            var capd = Env.Container.Resolve<IXmlResourceService>().GetPathOfProductDefinitionGraph("Ipc");
            var types = ipc.GetIpcTypes(ipc.GetIpcFamilyStructure(capd)).Select(type => type.Name).ToList();
            Assert.Equal(new[] { "BoxIpc227E", "PanelIpc277E" }, types);
            Assert.Equal("6AG4141-1AA17-0FA0", ipc.GetIpcMasterMlfb(ipc.GetIpcTypeStructure("BoxIpc227E", capd, false)));
        }

        /// <summary>
        /// The configurator as the module (042's MasterViewModel) builds it on the IPC device's module (the
        /// module 003's IpcDeviceFactory gives it, of the type's BasicMlfb), without the dialog and popup services (WPF): the BoxIpc227E
        /// offers its memory, and the 4 GB choice gives the order number that the module stores on the device's
        /// article on MlfbChanged. That store is a business command (UpdateConfiguredIpcMlfbCommand), whose
        /// transaction opens in 017's SolutionGraphAppComponent: its constructor resolves 003's
        /// DeviceFactoryService (whose device factory plugins take WPF services), 007's DialogService, the
        /// waiting popup and the statistics service, none of which load under Mono; so the test stops here.
        /// </summary>
        [Fact]
        public void TheIpcConfigurator_OnAnIpcDevice_OffersTheMemory_AndAChoiceGivesTheOrderNumber()
        {
            var graph = Env.Container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Ipcs"), "IPC_2", "BoxIpc227E");
            graph.AddArticle(device, SolutionFactory.CreateModule(Env.Container.Resolve<IProductService>().GetArticlePropertyValue("BoxIpc227E", "BasicMlfb").AsString()));
            var article = graph.GetArticles<Module>(device, false).First();
            Assert.Equal("6AG4141-1AA17-0FA0", article.Mlfb);

            var configurator = (MasterViewModel)IpcConfiguratorPresenterFactory.GetIpcConfiguratorPresenter(
                new IpcConfiguratorMetaInfos(ConfiguratorModes.TechnicalCheck, device.DeviceTypeId, Env.Container.Resolve<ILogger>(), Env.Container.Resolve<IProductService>(),
                    Env.Container.Resolve<ILocaleAppComponent>(), Env.Container.Resolve<IIpcService>(), null, Env.Container.Resolve<IStateMachineClientBusiness>(), Env.Container.Resolve<ITextAppComponent>())
                {
                    Currency = "Euro",
                    CapdFilePath = Env.Container.Resolve<IXmlResourceService>().GetPathOfProductDefinitionGraph("Ipc"),
                    Device = device,
                    CurrentMlfb = article.Mlfb,
                    SolutionGraph = graph,
                    CommercialService = Env.Container.Resolve<ICommercialService>()
                });
            string stored = null;
            configurator.MlfbChanged += (newMlfb, oldMlfb) => stored = newMlfb;

            Assert.True(configurator.IsCurrentMlfbValid);
            Assert.Equal(new[] { "Memory2GB", "Memory4GB" }, configurator.IpcOptions.Where(option => !option.OptionIsFixContent).Select(option => option.Option.Name));
            var memory4Gb = configurator.IpcOptions.Single(option => !option.OptionIsFixContent && option.Option.Name == "Memory4GB");
            Assert.Equal("4 GB memory", memory4Gb.OptionText);
            configurator.SelectedIpcOption = memory4Gb;

            Assert.Equal("6AG4141-1AA17-0FB0", stored);
            Assert.Equal("6AG4141-1AA17-0FB0", configurator.CurrentMlfb);
        }
    }
}
