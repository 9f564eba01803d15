using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The base modules' view models beneath their views, through their factories, over the program's services.
    /// </summary>
    public class ViewModelTests
    {
        [Fact]
        public void OptimizeOrderList_OffersThePackArticle_AndSwapsTheFullPacks()
        {
            var project = ProgramServices.NewProject();
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var station = graph.CreateDevice(project, "ET", "ET200_SP");
            station.IsOrder = true;
            for (var i = 0; i < 23; i++)
            {
                graph.CreateModule(station, "6ES7131-6BF00-0AA0").IsOrder = true;
            }
            var items = ProgramServices.Resolve<IOrderItemsService>().GetAllOrderItems(graph).ToList();
            var presenter = OptimizeOrderListPresenterFactory.GetOrderListPresenter(graph, ProgramServices.Resolve<IProductService>(), items);

            presenter.Refresh();
            presenter.ExecuteSelectedOptimizations();

            // 23 pieces: two packs of ten and three single pieces.
            Assert.Equal("6ES7131-6BF00-0AA0=3 6ES7131-6BF00-2AA0=2", string.Join(" ", presenter.OptimizedOrderItems.Select(item => item.ArticleMlfb + "=" + item.AllArticleCount)));
        }

        [Fact]
        public void DeviceOverview_ListsTheDevices_AndSelectsTheOneSelectedInTheSolution_WhoseChoiceGoesBackToIt()
        {
            var project = ProgramServices.NewProject();
            var first = ProgramServices.S7300Station(project, "Station_1");
            var second = ProgramServices.S7300Station(project, "Station_2");
            var business = ProgramServices.Resolve<IStateMachineClientBusiness>();
            business.Process();
            business.Process(new DevicesSelectedMessage(this, second));
            var presenter = (DeviceOverviewViewModel)DeviceOverviewPresenterFactory.GetDeviceOverviewPresenter(new DeviceOverviewMetaInfos(ProgramServices.Resolve<ILogger>(), ProgramServices.Resolve<ISolutionGraph>())
            {
                ProductService = ProgramServices.Resolve<IProductService>(), StateMachineClientBusiness = business, Messenger = ProgramServices.Resolve<IMessenger>(),
                Graphics = new Dictionary<string, string>(), DeviceDescriptionIsDeviceTypeId = true, CanUpdateFromOutside = true, CanNavigate = true
            });

            presenter.Refresh();
            Assert.Equal(new[] { first, second }, presenter.DeviceAreas.Select(area => area.Device));
            Assert.Same(second, presenter.SelectedDeviceItem.Device);

            presenter.SelectedDeviceItem = presenter.DeviceAreas[0];
            Assert.Same(first, ((DevicesSelectedState)business.GetCurrentState()).Device);
        }
    }
}
