using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel;
using Xunit;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.Tests
{
    /// <summary>
    /// The direct device selector's model and details beneath its window. The view model above them
    /// records its opening through 035's StatisticsService, whose constructor reads the screen size
    /// from WPF, and the dialogs go through 007's DialogService (WPF): neither is built here. The
    /// creation itself runs a business command in 017's SolutionGraphAppComponent, which holds the
    /// DialogService too, so it stops beneath the command.
    /// </summary>
    public class DirectDeviceSelectorTests
    {
        private DirectDeviceSelectorModel Open(Project project) =>
            new DirectDeviceSelectorModel(Env.Get<ILogger>(), Env.Get<IProductService>(), Env.Get<IMessenger>(), null, null) { Project = project };

        [Fact]
        public void ADeviceChosenByItsOrderNumber_IsShownInTheDetails_AndOffered()
        {
            var project = Env.NewProject("Line");
            var model = Open(project);
            Assert.Contains(model.DeviceFamilies, family => family.Name == "Controller");
            var details = new DirectDeviceSelectorDetailsViewModel(model);

            model.CurrentDeviceTypeId = "S7_1500";
            model.SelectedArticleMlfb = "6ES7511-1AK02-0AB0";
            Assert.Equal("6ES7511-1AK02-0AB0", details.SelectedIdentifiable);
            Assert.Equal("S7_1500", details.DeviceName);

            Assert.False(model.UseArticleForDeviceCreation(null));
            Assert.False(model.IgnoreInDirectDeviceSelector("S7_1500"));
        }
    }
}
