/*
 * Creates one article by its Mlfb and puts it into the article container of the given type.
 * ExecuteInternal looks up or creates the container, copies the container's IsOrder flag to the
 * new article and adds the article. It then applies ProposedOrderQuantity, the optional OrderDelta
 * and the Properties entries. The created article is kept in a field so
 * ActionAfterTransactionContextAction can publish it after the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateArticleToArticleContainerCommand : BusinessCommand
    {
        private const string AccessoryCreate = "SGA.AccessoryCreate";
        private Article _createdArticle;

        public CreateArticleToArticleContainerCommand()
        {
            // The setter is private, so callers fill this dictionary rather than replace it. Its
            // entries go onto the new article, and also onto the order delta when OrderDelta is
            // set.
            Properties = new Dictionary<string, object>();
        }

        protected override string CommandActionContext
        {
            get { return "create article to article container"; }
        }

        public string ContainerType { get; set; }

        public string Mlfb { get; set; }

        /// <summary>
        /// Amount added to the Number of the container's order delta for this Mlfb; null skips the
        /// delta entirely.
        /// </summary>
        public int? OrderDelta { get; set; }

        public Dictionary<string, object> Properties { get; private set; }

        public int? ProposedOrderQuantity { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
            Messenger.Publish(new CreateArticleToArticleContainerMessage(this, _createdArticle));
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // A missing or empty Mlfb throws rather than returning false.
            if (string.IsNullOrEmpty(Mlfb))
            {
                throw new CommandException("Mlfb not set as CommandParameter");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var articleContainer = GetArticleContainer(ContainerType);

            _createdArticle = SolutionFactory.CreateArticle(Mlfb);
            _createdArticle.IsOrder = articleContainer.IsOrder;

            ArticleContainerHelper.AddArticles(SolutionGraph, articleContainer, new[]
                                                                                {
                                                                                    _createdArticle
                                                                                }, true);

            if (ProposedOrderQuantity.HasValue)
            {
                _createdArticle.ProposedOrderQuantity = ProposedOrderQuantity.Value;
            }

            if (OrderDelta.HasValue)
            {
                // Example: an existing delta with Number 2 and OrderDelta -1 ends at 1. With no
                // matching delta, a new one is created and added to the container, and then the
                // amount is added to it.
                var delta = GetOrderDelta(articleContainer);
                delta.Number += OrderDelta.Value;
                delta.IsOrder = articleContainer.IsOrder;
                foreach (var p in Properties)
                {
                    delta.SetProperty(p.Key, p.Value, true);
                }
            }

            foreach (var p in Properties)
            {
                _createdArticle.SetProperty(p.Key, p.Value, true);
            }

            var msg = new CreateArticleToArticleContainerMessage(this, _createdArticle);

            // The same message serves as both the undo and the redo message. The transaction is
            // named by AccessoryCreate, not by CommandActionContext.
            var transactionContext = new TransactionContext(AccessoryCreate, msg, msg);

            return new CommandResult {TransactionContext = transactionContext, DisableRuleEngine = true};
        }

        private ArticleContainer GetArticleContainer(string containerType)
        {
            if (containerType == null)
            {
                throw new ArgumentNullException("containerType");
            }

            // An existing container of this type is reused; otherwise the factory makes a new one.
            return SolutionHelper.GetArticleContainer(SolutionGraph, containerType) ?? SolutionFactory.CreateArticleContainer(containerType);
        }

        private OrderDelta GetOrderDelta(ArticleContainer articleContainer)
        {
            // Only the first delta whose Mlfb matches is used.
            var orderDelta = SolutionGraph.GetOrderDeltas(articleContainer).FirstOrDefault(a => a.Mlfb == Mlfb);

            if (null != orderDelta)
            {
                return orderDelta;
            }

            var delta = SolutionFactory.CreateOrderDelta(Mlfb);
            OrderDeltaHelper.AddTo(SolutionGraph, delta, articleContainer);
            return delta;
        }
    }
}
