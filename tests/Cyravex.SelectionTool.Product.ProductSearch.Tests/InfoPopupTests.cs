using System.Windows.Input;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;
using Cyravex.SelectionTool.Product.ProductSearch.ViewModels.Popup;
using Cyravex.Tests.Shared;
using Cyravex.TstCloud.Business.Web.Models.Search;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.ProductSearch.Tests
{
    /// <summary>
    /// The info popup of a search hit in the program's container (tests/Shared/ProgramContainer.cs): its go to
    /// catalogue button as the view asks it (CanExecute, then Execute). A family hit is its own catalogue entry; for a
    /// device type hit the popup looks up the catalogue entry whose property DeviceType is the type.
    /// </summary>
    public class InfoPopupTests
    {
        [Theory]
        [InlineData("Controller", "DeviceFamily")]
        [InlineData("S7_1500", "DeviceType")]
        public void GoToCatalogue_OpensNewDeviceOnTheHitsCatalogueEntry_AndClosesThePopup(string id, string type)
        {
            var container = ProgramContainer.Create(typeof(InfoPopupTests).Assembly);
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.CreateSolution("Plant"), "Line 1");
            var app = container.Resolve<IStateMachineClientApplication>();
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            var locale = container.Resolve<ILocaleAppComponent>();
            var core = new ProductSearchCore(project, container.Resolve<IProductService>(), locale,
                null, null, null, null, null, graph, null, null, null, null, null);
            var popup = new InfoPopupViewModel(core, new AdvancedSearchResultPopupData(id, type, null, locale.CurrentCulture), null, null);
            PopupCloseStates? closed = null;
            popup.Closed += (sender, state, result) => closed = state;

            Assert.True(((ICommand)popup.GoToCatalogCommand).CanExecute(null));
            popup.GoToCatalogCommand.Execute();

            var newDevice = app.GetCurrentState<ModuleInDialogSelectedState>();
            Assert.Equal("NewDevice", newDevice.AppModule);
            Assert.Equal(id, newDevice.AdditionalInformation);
            Assert.Same(project, newDevice.Identifiable);
            Assert.Equal(PopupCloseStates.Cancel, closed);
        }
    }
}
