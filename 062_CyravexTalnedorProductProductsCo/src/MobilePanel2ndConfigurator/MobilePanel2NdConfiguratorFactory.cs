/*
 * Builds the option graph for the mobile panel second configurator and supplies the actions that
 * react to it. CreateRootGraph creates a graph with a root composition named
 * MobilePanel2ndConfigurator and, under it, a MainPage composition holding two string options. The
 * constructor sets three triggered actions built from the shared meta infos and an empty set of
 * article actions. The page and option names used here are the keys that the MainPage view model
 * later looks up.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator
{
    public class MobilePanel2NdConfiguratorFactory : ProductsConfiguratorFactory
    {
        public MobilePanel2NdConfiguratorFactory(ProductsConfiguratorMetaInfos metaInfos) : base(metaInfos)
        {
            // GetTriggeredActions is an iterator, so the property holds a lazy sequence. Each
            // enumeration re-runs the method and builds new action instances.
            TriggeredActions = GetTriggeredActions(ProductsConfiguratorMetaInfos);
            ArticleActions = GetArticleActions();
        }

        public override IEnumerable<IArticleAction> ArticleActions { get; }

        public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

        #region CreateGraph

        private void CreateMainPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition mainPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "MainPage", root);

            // These option names must match the UserSelectionTextOption attributes on the MainPage
            // view model, or its option view models find no option.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ExistingConnectionBoxDevices", mainPage, this, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CompatibleConnectionBoxArticles", mainPage, this, false);
        }

        public override IGraph CreateRootGraph()
        {
            IGraph graph = new GraphFactory().CreateGraph();
            // The flag is set before the compositions are added, so the whole structure is built
            // with it on.
            graph.RaiseAggregatesObjectChanged = true;
            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "MobilePanel2ndConfigurator");
            CreateMainPage(graph, root);
            return graph;
        }

        #region ArticleActions

        private static IEnumerable<IArticleAction> GetArticleActions()
        {
            // Yields nothing, so this configurator contributes no articles through article
            // actions.
            yield break;
        }

        #endregion

        #region TriggeredActions

        private IEnumerable<ITriggeredAction> GetTriggeredActions(ProductsConfiguratorMetaInfos metaInfos)
        {
            // Actions are yielded in this order: page initialisation first, then the two
            // option-change handlers.
            yield return new InitializeMainPage(metaInfos);
            yield return new CompatibleConnectionBoxArticlesChanged(metaInfos);
            yield return new ExistingConnectionBoxChanged(metaInfos);
        }

        #endregion

        #endregion
    }
}
