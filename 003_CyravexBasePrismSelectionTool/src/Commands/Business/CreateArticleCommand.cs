namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System;
    using System.Collections.Generic;

    using Exceptions;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Messaging;
    using Cyravex.Transaction;

    /// <summary>
    /// Create a default article by the given mlfb for the given target.
    /// </summary>
    public class CreateArticleCommand : BusinessCommand
    {
        #region Fields

        private const string CreateArticles = "SGA.ArticlesCreate";

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="CreateArticleCommand"/> class.</summary>
        public CreateArticleCommand()
        {
            this.Properties = new Dictionary<string, object>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext => CreateArticles;

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the mlfb.
        /// </summary>
        /// <value>The mlfb.</value>
        public string Mlfb { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public IDictionary<String, Object> Properties { get; private set; }

        /// <summary>
        /// Gets or sets the proposed order quantity.
        /// </summary>
        /// <value>The proposed order quantity.</value>
        public int ProposedOrderQuantity { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public Device Target { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Action after the transaction context
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// Determines whether this instance can execute internal the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Determine whether the command can execute.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the execute parameter.
        /// </summary>
        /// <returns>
        /// Check command relevant parameters.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == this.Target)
            {
                throw new CommandException("target not set as command property");
            }

            if (string.IsNullOrEmpty(this.Mlfb))
            {
                throw new CommandException("mlfb not set as command property");
            }

            if (this.ProposedOrderQuantity < 0)
            {
                throw new CommandException("ProposedOrderQuantity is less than 0");
            }

            return true;
        }

        /// <summary>
        /// Executes the internal command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The execution result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The article is built before any check on the target's contents, so the same mlfb can
            // be added more than once; each call adds a new article.
            var article = SolutionProductHelper.CreateArticle(this.Mlfb, this.ProductService, this.DeviceType);

            // A quantity of zero passes validation; only negative values are rejected.
            article.ProposedOrderQuantity = this.ProposedOrderQuantity;
            // The new article takes its order flag from the target device at creation time and
            // does not follow later changes to it.
            article.IsOrder = this.Target.IsOrder;

            // Properties are applied after the defaults, so any key here overrides what the
            // product data set on the article.
            foreach (var property in this.Properties)
            {
                article.SetProperty(property.Key, property.Value);
            }

            // The article has to be in the graph before the target's write time is updated, so the
            // timestamp covers this change.
            DeviceHelper.AddArticle(this.SolutionGraph, this.Target, article);

            BusinessCommandHelper.UpdateLastWriteTime(this.SolutionGraph, this.Target);

            var context = new TransactionContext(CreateArticles);

            // The only fact is the target device, not the article; the context carries no created
            // or removed message.
            return new CommandResult { Facts = new[] { this.Target }, TransactionContext = context };
        }

        #endregion
    }
}
