/*
 * Entry point of the open development kit configurator. CreateRootGraph builds a root composition
 * named OpenDevelopmentKitConfigurator with a MainPage composition holding one string option,
 * DownloadOrDvd. The constructor sets one triggered action that fills that option with sellable
 * articles, and one article action that turns the selected value into an article.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.ArticleActions;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator
{
    /// <summary>
    /// The entry point for the OpenDevelopmentKitConfigurator.
    /// Provides access to the creation of the graph model, triggered actions and article actions.
    /// </summary>
    public class OpenDevelopmentKitConfiguratorFactory : ProductsConfiguratorFactory
    {
        public OpenDevelopmentKitConfiguratorFactory(
            ProductsConfiguratorMetaInfos metaInfos
            )
            : base(metaInfos)
        {
            // Both getters below are iterators, so these properties hold lazy sequences that build
            // new instances each time they are enumerated.
            TriggeredActions = GetTriggeredActions(ProductsConfiguratorMetaInfos);
            ArticleActions = GetArticleActions();
        }

        private void CreateMainPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition mainPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "MainPage", root);

            // DownloadOrDvd is the option that the structure helper, the view model and the
            // article action look up by name.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DownloadOrDvd", mainPage, this, false);
        }

        public override IGraph CreateRootGraph()
        {
            IGraph graph = new GraphFactory().CreateGraph();
            graph.RaiseAggregatesObjectChanged = true;
            // The root name is also the trigger name InitializeMainPage listens for.
            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "OpenDevelopmentKitConfigurator");
            CreateMainPage(graph, root);

            return graph;
        }

        public override IEnumerable<IArticleAction> ArticleActions { get; }

        private IEnumerable<IArticleAction> GetArticleActions()
        {
            // The only article action, which reads the selected software option.
            yield return new OpenDevelopmentKitArticles();
        }

        public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

        private IEnumerable<ITriggeredAction> GetTriggeredActions(ProductsConfiguratorMetaInfos metaInfos)
        {
            // The only triggered action, which fills the software option.
            yield return new InitializeMainPage(metaInfos);
        }
    }
}
