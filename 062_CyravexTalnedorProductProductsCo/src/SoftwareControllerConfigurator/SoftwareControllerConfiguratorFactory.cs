/*
 * Builds the configurator model for the S7_1500_Software_Controller device type. The constructor
 * fills the triggered and article actions from iterator methods and hands each triggered action
 * the shared meta infos. CreateRootGraph builds a graph with a root composition and one main page
 * holding six options about download or DVD delivery and IPC association.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.ArticleActions;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.TriggeredActions;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator
{
    public class SoftwareControllerConfiguratorFactory : ProductsConfiguratorFactory
    {
        #region Constructors and Destructors

        public SoftwareControllerConfiguratorFactory(ProductsConfiguratorMetaInfos metaInfos)
            : base(metaInfos)
        {
            // The properties hold the lazy iterators themselves, so each enumeration runs the
            // iterator again and constructs new action instances.
            TriggeredActions = GetTriggeredActions(ProductsConfiguratorMetaInfos);
            ArticleActions = GetArticleActions();
        }

        #endregion


        #region Properties

        public override IEnumerable<IArticleAction> ArticleActions { get; }

        public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

        #endregion


        #region Public Methods and Operators

        /// <summary>
        /// Returns a fresh graph on each call, with aggregate change notification switched on
        /// before any composition is added.
        /// </summary>
        public override IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            model.RaiseAggregatesObjectChanged = true;
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "SoftwareControllerConfigurator");
            CreateMainPage(model, root);
            return model;
        }

        /// <summary>
        /// Each option is attached to the main page with this factory passed along.
        /// AssociateWithIpc and NewIpc are bool options, and the other four, including
        /// IsIpcConfigurationValid, are string options.
        /// </summary>
        private void CreateMainPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var mainPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "MainPage", root);
            //DownloadOrDVD
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "DownloadOrDvd", mainPage, this, false);
            //Associate with IPC
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model,"AssociateWithIpc",mainPage,this,false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model,"ExistingIpc",mainPage,this,false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model,"CompatibleIpc",mainPage,this,false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model,"IsIpcConfigurationValid",mainPage,this,false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model,"NewIpc",mainPage,this,false);


        }

        #endregion


        #region Methods

        private IEnumerable<IArticleAction> GetArticleActions()
        {
            yield return new SoftwareControllerArticles();
        }

        /// <summary>
        /// Yields the six triggered actions in a fixed order, each built from the same meta infos
        /// instance the constructor passes in.
        /// </summary>
        private IEnumerable<ITriggeredAction> GetTriggeredActions(ProductsConfiguratorMetaInfos metaInfos)
        {
            yield return new InitializeMainPage(metaInfos);
            yield return new AssociateWithIpcChanged(metaInfos);
            yield return new IsIpcConfigurationValidVisibility(metaInfos);
            yield return new NewIpcChanged(metaInfos);
            yield return new CompatibleIpcsChanged(metaInfos);
            yield return new ExistingIpcChanged(metaInfos);

        }

        #endregion

    }
}
