/*
 * Changes how many units of one article number are ordered under a parent by adjusting an order
 * delta instead of the articles themselves. CheckExecuteParameter needs a set Mlfb and lets
 * execution go ahead only when the target count differs from the current count. Execution adds the
 * difference either to an existing matching delta or to a newly created one. The parent is the
 * given Parent, or the solution when Parent is unset. Parents that are neither Device nor
 * ArticleContainer are redirected to an "OrderCountChanges" container, which is created when
 * missing. A delta that reaches zero is removed, and that container is then cleared of articles
 * left without a delta.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <inheritdoc cref="SendOrderQuantityChangeCommand" />
    public class ChangeOrderCountCommand : BusinessCommand
    {
        /// <summary>
        ///     The changed order delta.
        /// </summary>
        public OrderDelta ChangedOrderDelta { get; private set; }

        /// <inheritdoc />
        protected override string CommandActionContext
        {
            get { return string.Format("Change order count of article number '{0}'", Mlfb); }
        }

        /// <summary>
        ///     The Mlfb.
        /// </summary>
        public string Mlfb { get; set; }

        /// <summary>
        ///     The new order count. This count include all order counts (article and delta).
        /// </summary>
        public int NewOrderCount { get; set; }

        /// <summary>
        ///     The order delta parent.
        /// </summary>
        public Identifiable Parent { get; set; }

        /// <inheritdoc />
        protected override void ActionAfterTransactionContextAction()
        {
            // nothing
        }

        /// <inheritdoc />
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Uses the first delta of the parent whose Mlfb matches. A new delta gets a create/remove
        /// message pair in its transaction context; an existing one gets none. Either way IsOrder
        /// follows whether Number is nonzero. Example: an existing delta with Number 2 and a delta
        /// of -2 ends at 0, so it is marked not ordered and removed from the graph.
        /// </summary>
        private CommandResult ChangeOrderDelta(Identifiable parent, string mlfb, int delta)
        {
            var currentOrderDelta = SolutionGraph.GetOrderDeltas(parent).FirstOrDefault(od => od.Mlfb == mlfb);

            if (null == currentOrderDelta)
            {
                var newOrderDelta = CreateOrderDelta(parent, mlfb);

                newOrderDelta.Number = newOrderDelta.Number + delta;
                newOrderDelta.IsOrder = 0 != newOrderDelta.Number;

                ChangedOrderDelta = newOrderDelta;
                var orderDeltaCreateMessage = new OrderDeltaCreatedMessage(this, newOrderDelta);
                // Both messages wrap the same new delta and are passed together to the transaction
                // context.
                var orderDeltaRemoveMessage = new OrderDeltaRemovedMessage(this, newOrderDelta);

                var transactionContext = new TransactionContext(
                                                                "SGA.OrderDeltaCreate",
                                                                orderDeltaCreateMessage,
                                                                orderDeltaRemoveMessage);

                // The facts are the parent and the delta that was created.
                return new CommandResult { Facts = new Identifiable[] { parent, newOrderDelta }, TransactionContext = transactionContext };
            }
            else
            {
                currentOrderDelta.Number = currentOrderDelta.Number + delta;
                currentOrderDelta.IsOrder = 0 != currentOrderDelta.Number;

                ChangedOrderDelta = currentOrderDelta;

                // The removed delta is still reported in the facts below, and ChangedOrderDelta
                // still points to it.
                if (0 == currentOrderDelta.Number)
                {
                    SolutionGraphHelper.Remove(SolutionGraph, currentOrderDelta, true);

                    // order count changes article container cleanup
                    if (parent is ArticleContainer)
                        RemoveEmptyArticles(parent as ArticleContainer);
                }

                var transactionContext = new TransactionContext("SGA.OrderDeltaCreate", null, null);

                return new CommandResult { Facts = new Identifiable[] { parent, currentOrderDelta }, TransactionContext = transactionContext };
            }
        }

        /// <inheritdoc />
        protected override bool CheckExecuteParameter()
        {
            // A null or empty Mlfb throws. Execution is skipped when nothing changes, for example
            // when the current count is 5 and NewOrderCount is 5.
            if (string.IsNullOrEmpty(Mlfb)) throw new CommandException("Mlfb not set as command parameter");

            return GetCurrentOrderCount() != NewOrderCount;
        }

        /// <summary>
        /// Container parents first get a plain Article with the same Mlfb, reusing one if it
        /// exists, so the container lists the article beside its delta; other parents only get the
        /// delta attached.
        /// </summary>
        private OrderDelta CreateOrderDelta(Identifiable parent, string mlfb)
        {
            var orderDelta = SolutionFactory.CreateOrderDelta(mlfb);

            if (parent is ArticleContainer)
            {
                var articleContainer = parent as ArticleContainer;
                // order count changes article container also contains normal Articles
                //1. search existing Article with MLFB
                var article = ArticleContainerHelper.GetArticles<Article>(SolutionGraph, articleContainer, false).FirstOrDefault(a => a.Mlfb == mlfb);
                //2. create new Article, if there is no article with MLFB existing
                if (null == article)
                {
                    article = SolutionFactory.CreateArticle(mlfb);
                    // The new article takes the container's IsOrder and a zero proposed quantity,
                    // so it adds nothing to the article part of the count.
                    article.IsOrder = articleContainer.IsOrder;
                    article.ProposedOrderQuantity = 0;

                    // Article numbers the product service does not recognise are flagged with the
                    // "UnknownArticle" property.
                    if (!ProductService.IdIsArticle(mlfb))
                        article.SetProperty("UnknownArticle", true, true);

                    ArticleContainerHelper.AddArticles(SolutionGraph, articleContainer, new Article[] { article }, true);
                }

                OrderDeltaHelper.AddTo(SolutionGraph, orderDelta, articleContainer);
            }
            else
            {
                // ExecuteInternal passes only a Device or an ArticleContainer, so this branch
                // receives Device parents.
                OrderDeltaHelper.AddTo(SolutionGraph, orderDelta, parent as Device);
            }

            return orderDelta;
        }

        /// <inheritdoc />
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var mlfb = Mlfb;
            var parent = GetParent();
            // The delta is the target minus the current count: a current count of 3 with a target
            // of 5 gives +2, and a target of 0 gives -3.
            var delta = NewOrderCount - GetCurrentOrderCount();

            if (parent is Device || parent is ArticleContainer)
            {
                return ChangeOrderDelta(parent, mlfb, delta);
            }
            else
            {
                // A solution parent, for example, has its change recorded in the shared
                // "OrderCountChanges" container rather than on the solution.
                var articleContainer = GetArticleContainer("OrderCountChanges");
                return ChangeOrderDelta(articleContainer, mlfb, delta);
            }
        }

        private ArticleContainer GetArticleContainer(string containerType)
        {
            // An existing container is reused only while it is still in the graph; otherwise a new
            // one is created and added to the solution.
            var articleContainer = SolutionHelper.GetArticleContainer(SolutionGraph, containerType);

            if (null != articleContainer && SolutionGraph.ExistsIdentifiable(articleContainer))
                return articleContainer;

            articleContainer = SolutionFactory.CreateArticleContainer(containerType);
            SolutionHelper.AddArticleContainer(SolutionGraph, SolutionHelper.GetSolution(SolutionGraph), articleContainer);

            return articleContainer;
        }

        private int GetCurrentOrderCount()
        {
            var articleNumber = Mlfb;
            var parent = GetParent();

            // Deltas are excluded here so that they are counted only once, through
            // GetOrderDeltaCount. Example: two ordered articles with quantities 2 and 1 plus a
            // delta with Number 1 and NumberAuto 0 give 4.
            var articles = SolutionGraphExtension.GetChildren<Article>(SolutionGraph, parent, false).Where(a => a.Mlfb == articleNumber && a.IsOrder && !(a is OrderDelta));
            var orderDeltaOrderCount = GetOrderDeltaCount(parent, articleNumber);
            var currentOrderCount = articles.Sum(a => a.ProposedOrderQuantity);

            return orderDeltaOrderCount + currentOrderCount;
        }

        private int GetOrderDeltaCount(Identifiable parent, string mlfb)
        {
            // Adds Number and NumberAuto of every matching delta, giving 0 when none match.
            return SolutionGraph.GetOrderDeltas(parent)
                .Where(od => od.Mlfb == mlfb)
                .Select(od => od.Number + od.NumberAuto)
                .DefaultIfEmpty(0)
                .Sum();
        }

        private Identifiable GetParent()
        {
            return null != Parent ? Parent : SolutionHelper.GetSolution(SolutionGraph);
        }

        private void RemoveEmptyArticles(ArticleContainer articleContainer)
        {
            if (articleContainer == null) throw new ArgumentNullException("articleContainer");

            // Only the "OrderCountChanges" container is cleaned up; other containers keep all
            // their articles.
            if (articleContainer.ContainerType != "OrderCountChanges") return;

            var articles = ArticleContainerHelper.GetArticles<Article>(SolutionGraph, articleContainer, false).ToList();

            var orderDeltas = ArticleContainerHelper.GetOrderDeltas(SolutionGraph, articleContainer).ToList();

            foreach (var article in articles)
            {
                // An article is removed only when no remaining delta has its Mlfb.
                var orderDelta = orderDeltas.FirstOrDefault(delta => delta.Mlfb == article.Mlfb);

                if (null == orderDelta)
                {
                    SolutionGraphHelper.Remove(SolutionGraph, article, true);
                }
            }
        }
    }
}
