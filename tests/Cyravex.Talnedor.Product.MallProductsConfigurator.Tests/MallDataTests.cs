using System;
using System.Linq;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects;
using Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels;
using Cyravex.Tests.Shared;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Tests
{
    /// <summary>
    /// The mall products configurator on the shipped data, in the program's container: offered for a
    /// motors device (DriveTechnology family), it opens the motors' configurator of the mall in its popup
    /// (a page that posts the device's kmat and the hook address to the mall), which closes with the finished
    /// configuration when the mall calls the hook address: a motor of that type, shown with the type's
    /// default text. The popup closes with the states the module's switch reads: Success with the
    /// configuration, Error when the mall calls the error hook. Under Mono the test stops there: the
    /// module's view model takes 021's PopupService and 035's StatisticsService, and the command that puts
    /// the articles on the device opens its transaction in 017's SolutionGraphAppComponent, which takes 007's
    /// DialogService and InfoWaitingPopUpService and 003's DeviceFactoryService (its plugins take the popup
    /// and dialog services): all are WPF classes.
    /// </summary>
    public class MallDataTests
    {
        [Fact]
        public void AMotorsDevice_IsOfferedTheMall_AndItsPopupClosesWithAConfiguredMotorsArticle()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Axis"), "Motor_1", "Motors");
            Assert.Equal("DriveTechnology", products.GetDeviceFamily("Motors").Name);
            Assert.Contains("MallProductsConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var metaInfos = MallProductsHelper.GetMetaInfos(products, device, null);
            var popup = new MallProductsContentViewModel(metaInfos);
            Assert.Contains("name=\"kmat\" value=\"MPSM\"", popup.ConnectionHtml);
            Assert.Contains("name=\"hookUrl\" value=\"" + metaInfos.HookUrl + "\"", popup.ConnectionHtml);
            object closedWith = null;
            popup.Closed += (sender, state, result) => closedWith = state == PopupCloseStates.Success ? result : null;
            var hook = Tuple.Create("<html><ns1:config xmlns:ns1=\"urn:dt\" status=\"complete\" material=\"1FK7\">" +
                "<ns1:mlfb ordernumber=\"1FK7032-5AK71-1LG0\"/><ns1:savedata>UEsDBA==</ns1:savedata></ns1:config></html>",
                metaInfos.HookUrl);
            popup.NavigateCommand.Execute(hook);

            var mlfb = ((DtConfigurationResultArgument)closedWith).ExtractedMlfbs.Single().Mlfb;
            Assert.Contains(mlfb, products.GetArticlesForDeviceType("Motors"));
            var texts = container.Resolve<ITextProvider<string>>();
            Assert.Equal("Motor", MallProductsHelper.GetArticleText(mlfb, "Master", "Motors", texts));
            Assert.Equal("Motor accessory", MallProductsHelper.GetArticleText(mlfb, "Accessory", "Motors", texts));

            var failing = new MallProductsContentViewModel(metaInfos);
            PopupCloseStates? failedWith = null;
            failing.Closed += (sender, state, result) => failedWith = state;
            failing.NavigateCommand.Execute(Tuple.Create("<html />", metaInfos.ErrorHookUrl));
            Assert.Equal(PopupCloseStates.Error, failedWith);
        }
    }
}
