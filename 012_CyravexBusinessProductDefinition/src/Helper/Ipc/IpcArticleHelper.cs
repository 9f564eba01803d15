using System.Linq;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public static class IpcArticleHelper
    {
        /// <summary>
        /// The base article for the group can be found by comparing article's names with been the group's name.
        /// If no article exists with the product's type name (For example 4108), it will search for an article.
        /// Using a "probable trunk" to find an apropriate article (For example for older 31XX product's).
        /// </summary>
        public static Article GetBaseArticle(IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            // An article whose text equals the group name exactly takes priority over the trunk
            // prefix search.
            var exactMatchingArticle = graph.GetArticles().FirstOrDefault(art => art.Text == ipcTypeGroup.Name);
            if (exactMatchingArticle != null)
            {
                return exactMatchingArticle;
            }

            var trunk = IpcHelper.GetTrunkMlfb(graph, ipcTypeGroup);
            if (string.IsNullOrEmpty(trunk))
            {
                // Fails only when no trunk is known; a known trunk without a matching article
                // makes this method return null.
                throw new IpcException("No base article and trunk MLFB found for " + ipcTypeGroup.Name);
            }

            // The first article whose default MLFB starts with the trunk is used, so the order of
            // GetArticles decides between several matches.
            return graph.GetArticles().FirstOrDefault(art => art.DefaultMlfb.StartsWith(trunk));
        }

        /// <summary>
        /// Create a conditioned action to order the IPC base article when selecting IPC Assistant.
        /// </summary>
        public static void CreateArticleOrderingConditionedAction(IProductDefinitionGraph graph,
                                                                  Article article)
        {
            var createdConditionedAction = ProductDefinitionFactory.CreateConditionedAction(@"OrderIpcArticle");
            // A high sorting value places this action after the regular ones.
            createdConditionedAction.Sorting = 999;
            createdConditionedAction.Description = "Automatically created Conditioned Action for ordering the IPC base article";
            createdConditionedAction.MappingMode = MappingMode.MappingSource;
            graph.AddConditionedAction(createdConditionedAction);

            // The action gets an And operator with no condition expressions attached here.
            var createdLogicalOperator = ProductDefinitionFactory.CreateLogicalOperator(LogicalOperators.And);
            graph.AddLogicalOperator(createdConditionedAction, createdLogicalOperator);

            CreateActionOrderingArticle(graph, createdConditionedAction, article);
        }

        private static void CreateActionOrderingArticle(IProductDefinitionGraph graph,
                                                        ConditionedAction createdConditionedAction, Article article)
        {
            var actionExpression = ProductDefinitionFactory.CreateActionExpression(ActionOperators.Assign);
            actionExpression.Sorting = 1;

            // The right operand is the constant "1", assigned to the article's Count, so the
            // article is ordered once.
            var rightOperand = ProductDefinitionFactory.CreateOperand(OperandPositions.Right, "1", actionExpression, 0);
            var leftOperand = ProductDefinitionFactory.CreateOperand(OperandPositions.Left, article, @"Count",
                actionExpression, 0);

            graph.AddActionExpressions(createdConditionedAction, new[] {actionExpression});
            graph.AddOperandsToExpression(leftOperand, new[] {rightOperand});
        }
    }
}
