/*
 * Sets one named property to one value on each graph element in Identifiables through SetProperty.
 * When the property is IsOrder and the value parses as a boolean, the value is also pushed down to
 * every article of each device or article container. Only those devices and containers are
 * reported as facts, so for any other property the facts list stays empty. Both messages of the
 * returned transaction carry the same change message under the Change name.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command to update the properties of a business objects.
    /// </summary>
    public class UpdatePropertyCommand : BusinessCommand
    {
        /// <summary>
        /// Public transaction name used for property changes.
        /// </summary>
        public const string Change = "SGA.PropertyChange";
        private const string UpdateProperty = "Update.Property";
        protected override string CommandActionContext => UpdateProperty;

        /// <summary>
        /// Gets or sets the identifiables.
        /// </summary>
        /// <value>
        /// The identifiables.
        /// </value>
        public IEnumerable<IIdentifiable<string>> Identifiables { get; set; }

        /// <summary>
        /// Name of the property to change.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// New value of the property to change
        /// </summary>
        public object PropertyValue { get; set; }


        protected override void ActionAfterTransactionContextAction()
        { }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A null or empty PropertyName and a null Identifiables both throw. A null PropertyValue
        /// is allowed and passes through to SetProperty.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (string.IsNullOrEmpty(PropertyName))
            {
                throw new CommandException("SolutionGraphCommands.UpdateProperty.PropertyName");
            }

            if (Identifiables == null)
            {
                throw new CommandException("SolutionGraphCommands.UpdateProperty.Identifiables");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            List<IIdentifiable<string>> rulesTargets = new List<IIdentifiable<string>>();

            // Identifiables that are not GraphElement are skipped without error.
            IEnumerable<GraphElement> declerations = Identifiables.OfType<GraphElement>();
            foreach (GraphElement item in declerations)
            {
                // The article cascade runs before the element's own property is set, and
                // SetProperty updates the element in both cases.
                if (PropertyName == "IsOrder")
                {
                    UpdateIsOrderProperty(item, rulesTargets);
                }

                item.SetProperty(PropertyName, PropertyValue, true);
            }

            IdentifiableChangedMessage identifiableChangedMessage = new IdentifiableChangedMessage(this, rulesTargets);
            TransactionContext transactionContext = new TransactionContext(
                Change,
                identifiableChangedMessage,
                identifiableChangedMessage);

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = rulesTargets
            };
        }

        /// <summary>
        /// Updates the is order property - the value of the is order property will be applied to all articles of a cabinet or device
        /// </summary>
        /// <param name="identifiable">The identifiable.</param>
        /// <param name="rulesTargets">The rules targets.</param>
        private void UpdateIsOrderProperty(GraphElement identifiable, ICollection<IIdentifiable<string>> rulesTargets)
        {
            // A null value, or one that bool.TryParse rejects such as "1" or "yes", skips the
            // cascade and adds no facts. The element itself still gets the value, and "True" or
            // "false" parse in any letter case.
            if (PropertyValue == null)
            {
                return;
            }

            bool isOrderValue;
            if (!bool.TryParse(PropertyValue.ToString(), out isOrderValue))
            {
                return;
            }

            List<Article> articles = new List<Article>();
            Device device = identifiable as Device;
            // The Device check wins, and an element that is neither a device nor a container adds
            // no fact and changes no article.
            ArticleContainer cabinet = identifiable as ArticleContainer;

            if (null != device)
            {
                rulesTargets.Add(device);
                // A device's articles come from SolutionGraph, while a container's come through
                // ArticleContainerHelper.
                articles.AddRange(SolutionGraph.GetArticles<Article>(device));
            }
            else if (null != cabinet)
            {
                rulesTargets.Add(cabinet);
                articles.AddRange(ArticleContainerHelper.GetArticles<Article>(SolutionGraph, cabinet));
            }

            foreach (Article article in articles)
            {
                article.IsOrder = isOrderValue;
            }
        }
    }
}
