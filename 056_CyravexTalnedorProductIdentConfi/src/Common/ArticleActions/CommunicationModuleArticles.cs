/*
 * Collects the articles chosen on the communication page as pairs of an Mlfb string and a count,
 * produced lazily by an iterator. Nothing is yielded unless the page named "CommunicationPage" is
 * visible. When it is, three fixed option pairs are checked first: communication module, then
 * connection block, then front connector. Each pair is yielded only when HasArticlesWithValues
 * accepts it. After those come whatever pairs the base class's ordered-list helper yields for the
 * communication module accessory list.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions
{
    internal class CommunicationModuleArticles : IdentConfiguratorArticleActionBase
    {
        public override IEnumerable<System.Tuple<string, int>> GetArticles(IGraph model)
        {
            var communicationPage = Base.UserSelection.Engine.Helper.UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            // Because GetArticles is an iterator, this check runs when enumeration starts, not
            // when the method is called. A hidden page ends the sequence empty, so any selections
            // still stored on it contribute no articles.
            if (!communicationPage.Visible)
            {
                yield break;
            }
            var communicationModuleMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            var communicationModuleCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);
            // A pair that the helper rejects is skipped, and the remaining options and the
            // accessory list are still examined.
            if (HasArticlesWithValues(communicationModuleMlfbOption, communicationModuleCountOption))
            {
                yield return System.Tuple.Create(communicationModuleMlfbOption.Value, communicationModuleCountOption.Value);
            }

            var connectionBlockMlfbOption = CommonStructureHelper.GetConnectionBlockMlfbOption(model);
            var connectionBlockCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);
            if (HasArticlesWithValues(connectionBlockMlfbOption, connectionBlockCountOption))
            {
                yield return System.Tuple.Create(connectionBlockMlfbOption.Value, connectionBlockCountOption.Value);
            }

            var frontConnectorMlfbOption = CommonStructureHelper.GetFrontConnectorMlfbOption(model);
            var connectorCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(model);
            if (HasArticlesWithValues(frontConnectorMlfbOption, connectorCountOption))
            {
                yield return System.Tuple.Create(frontConnectorMlfbOption.Value, connectorCountOption.Value);
            }

            var communicationModuleAccessoryList = CommonStructureHelper.GetCommunicationModuleAccessoryList(model);
            // Accessory rows always come after the fixed options, in the order the base helper
            // yields them.
            foreach (var tuples in GetArticlesForOrderedArticleList(model, communicationModuleAccessoryList))
            {
                yield return tuples;
            }
        }
    }
}
