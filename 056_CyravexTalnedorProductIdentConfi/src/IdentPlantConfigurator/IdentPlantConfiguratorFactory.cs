/*
 * Builds the IdentPlant configurator. The base factory receives the product service, and this
 * subclass supplies the root node name, the page structure and the triggered actions. CreatePages
 * adds a StartPage composition under the given root, holding the IdentificationType string option,
 * and then adds an empty ResultPage. No article actions are offered, so this configurator produces
 * no order lines of its own. Its only triggered action initializes the start page.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator
{
   internal class IdentPlantConfiguratorFactory : CommonIdentConfiguratorFactory
   {
      public IdentPlantConfiguratorFactory(ServiceWrapper serviceWrapper) : base(serviceWrapper.ProductService)
      {
         ArticleActions = Enumerable.Empty<IArticleAction>();
         // GetTriggeredActions is an iterator, so nothing runs here. InitializeStartPage is
         // created each time TriggeredActions is enumerated, and it reads ModelInitializer at that
         // moment rather than at construction.
         TriggeredActions = GetTriggeredActions(serviceWrapper);
      }

      public override IEnumerable<IArticleAction> ArticleActions { get; }
      protected override string RootNodeName => "IdentPlant";

      public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

      protected override void CreatePages(IGraph model, UserSelectionConfiguratorComposition root)
      {
         CreateStartPage(model, root);

         CreateResultPage(model, root);
      }

      private void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
      {
         // The result page is added after the start page and gets no options here.
         UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ResultPage", root);
      }

      private void CreateStartPage(IGraph model, UserSelectionConfiguratorComposition root)
      {
         var startPageComp = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "StartPage", root);
         UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "IdentificationType", startPageComp, ModelInitializer, false);
      }

      private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
      {
         yield return new InitializeStartPage(serviceWrapper, ModelInitializer);
      }
   }
}
