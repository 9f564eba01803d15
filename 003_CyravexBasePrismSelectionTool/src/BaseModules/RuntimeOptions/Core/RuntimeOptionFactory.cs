using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.ArticleActions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.TriggeredActions;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core
{
    /// <summary>
    /// Builds the option model of the runtime options of one controller or panel device (the root
    /// "RuntimeOptions" with its "MainPage") and supplies its actions: the device decides whether
    /// a panel type or a controller type is chosen, and the accessory selection stored in
    /// "GraphPathValues" gives the articles.
    /// </summary>
    public class RuntimeOptionFactory : IUserSelectionConfiguratorFactory
    {
        private readonly IModelInitializer _modelInitializer;

        /// <summary>
        /// With <paramref name="currentDeviceMlfb"/> the panel article is preselected.
        /// </summary>
        public RuntimeOptionFactory(IModelInitializer modelInitializer, string currentDeviceMlfb, Device device)
        {
            _modelInitializer = modelInitializer;
            // The order matters: the options are hidden first, then the type that fits the device
            // is shown, then its articles are offered.
            TriggeredActions = new List<ITriggeredAction>
            {
                new PopulateRootModel(currentDeviceMlfb),
                new ShowSecondaryType(device),
                new ShowArticlesOfSelectedType()
            };
            ArticleActions = new List<IArticleAction>
            {
                new CreateArticles(ServiceLocator.Current.GetInstance<IAccessoryTypeService>())
            };
        }

        public IEnumerable<IArticleAction> ArticleActions { get; }

        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        public IGraph CreateRootGraph()
        {
            IGraph model = new GraphFactory().CreateGraph();
            model.RaiseAggregatesObjectChanged = true;

            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, StructureNames.RootName);
            var mainPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, StructureNames.MainPage.Name, root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.RuntimeOptionType, mainPage, _modelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.PanelType, mainPage, _modelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.PanelMlfb, mainPage, _modelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.ControlDeviceType, mainPage, _modelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.CpuMlfb, mainPage, _modelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, StructureNames.MainPage.GraphPathValues, mainPage, _modelInitializer);

            return model;
        }
    }
}
