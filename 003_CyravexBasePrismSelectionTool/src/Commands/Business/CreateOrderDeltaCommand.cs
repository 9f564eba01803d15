namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;

    using Exceptions;

    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Transaction;

    using Identifiable = Cyravex.Business.SelectionTool.Model.Identifiable;
    using Object = System.Object;

    /// <summary>
    /// Used for <see cref="OrderDelta"/> creation
    /// </summary>
    /// <remarks>
    /// Use this command implementation only for the selection tool!
    /// </remarks>
    public class CreateOrderDeltaCommand : BusinessCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Text for command context
        /// </summary>
        public const string OrderDeltaCreateText = "SGA.OrderDeltaCreate";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext
            =>
                $"create order Delta for Article '{this.Mlfb}' on Target (Device/Solution) '{this.Target.Name}'";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is order.
        /// </summary>
        public bool? IsOrder { get; set; }

        /// <summary>
        /// Gets or sets the mlfb.
        /// </summary>
        public string Mlfb { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public int? Number { get; set; }

        /// <summary>
        /// Gets or sets the properties of the created <see cref="OrderDelta"/>.
        /// </summary>
        public IIdentifiableKeyValueContainer<string, string, object> Properties { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public Identifiable Target { get; set; }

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
            // CommandActionContext reads Target.Name, so a null target has to be rejected before
            // the context text is built.
            if (null == this.Target)
            {
                throw new CommandException("Device/Solution not set as command property");
            }

            if (string.IsNullOrEmpty(this.Mlfb))
            {
                throw new CommandException("mlfb not set as command property");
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
        /// <exception cref="CommandException">target of order delta is not a solution or a device.</exception>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var orderDelta = SolutionFactory.CreateOrderDelta(this.Mlfb);
            // ArticleContainer covers both solutions and devices. The Device branch after it is
            // only reached by a device that is not an ArticleContainer.
            var solutionOrDevice = this.Target as ArticleContainer;
            if (solutionOrDevice != null)
            {
                OrderDeltaHelper.AddTo(this.SolutionGraph, orderDelta, solutionOrDevice);
            }
            else if (this.Target is Device)
            {
                OrderDeltaHelper.AddTo(this.SolutionGraph, orderDelta, this.Target as Device);
            }
            else
            {
                throw new CommandException("target of orderdelta is not a device or a solution.");
            }

            // Apply the specified properties on the created orderDelta, excluding "Id" and "Type"
            if (this.Properties != null)
            {
                // Id and Type are filtered out so copied properties cannot replace the identity or
                // type of the new delta.
                orderDelta.Properties.Add(
                    this.Properties.Properties,
                    n => n.Key != "Id" && n.Key != "Type");
            }

            // Handle IsOrder on article level
            if (this.IsOrder != null)
            {
                // IsOrder is applied before Number so that a Number of zero can still force
                // IsOrder to false afterwards.
                orderDelta.IsOrder = this.IsOrder.Value;
            }

            // Handle IsOrder and Number on orderDelta level
            if (this.Number != null)
            {
                orderDelta.Number = this.Number.Value;

                // set IsOrder of the created orderDelta => IsOrder should map to number...
                if (orderDelta.Number == 0)
                {
                    orderDelta.IsOrder = false;
                }
            }

            // The write time is stamped on the target, not on the delta, because the target is
            // what was changed.
            BusinessCommandHelper.UpdateLastWriteTime(this.SolutionGraph, this.Target);

            // Create result
            return new CommandResult { Facts = new List<OrderDelta> { orderDelta }, TransactionContext = new TransactionContext(OrderDeltaCreateText, new OrderDeltaCreatedMessage(this, orderDelta), new OrderDeltaRemovedMessage(this, orderDelta)) };
        }

        #endregion
    }
}
