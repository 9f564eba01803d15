/*
 * Checks each changed IdentCommunication connection that runs from a device to an article and
 * raises an error on the device when the article has more incoming connections than its maximum
 * reader count allows. When calls the change lookup once just to see whether any such connection
 * exists, and Then calls it again to iterate.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Checks if the count of the ident readers exceeds the maximum reader count
    /// </summary>
    public class ReaderToCommunicationModuleExceededRule : BaseRule
    {
        public ReaderToCommunicationModuleExceededRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Resolved again on every access, so When and Then each fetch the service separately.
        /// </summary>
        protected IChangeTrackingService ChangeTrackingService => FactLocator.ResolveGlobal<IChangeTrackingService>();


        /// <summary>
        /// A null connection throws instead of being treated as countable.
        /// </summary>
        private bool IgnorConntection(Connection connection)
        {
            if (null == connection)
            {
                throw new ArgumentNullException("connection");
            }
            // ET200AL connections are left out of the reader count.
            if (connection.ConnectionType == "ET200AL")
            {
                return true;
            }
            return false;
        }

        public override void Then()
        {
            foreach (Connection connection in RuleHelper.GetChangedConnections(ChangeTrackingService, "IdentCommunication"))
            {
                var irTarget = connection.Target as Article;
                // Connections whose target is not an Article are skipped.
                if (irTarget == default(Article))
                {
                    continue;
                }
                var com = connection.Source as Device;
                if (com == default(Device))
                {
                    continue;
                }

                // The stricter limit applies only when some article placed directly in the device
                // belongs to the ReaderRf600 group.
                bool restrictIrsPerCM = SolutionGraph.GetArticlesDirectlyInDevice<Article>(com, true).Any(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "ReaderRf600"));
                var maxIrsPerCm = ProductService.GetArticlePropertyValue(irTarget.Mlfb, "MaxReaderCountRf600");

                // Counts every incoming connection of the article, not just the changed ones.
                var connectionsIt = SolutionGraph.GetDirectIncomingConnections(irTarget).Where(connection2 => !IgnorConntection(connection2)).ToList();

                // Example: if MaxReaderCountRf600 is 4 and 5 connections are counted, the device
                // gets a violation. If that property is missing, the code falls back to the
                // general limit below.
                if (restrictIrsPerCM && !maxIrsPerCm.IsNull)
                {
                    if (connectionsIt.Count > maxIrsPerCm.AsInt())
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation() { Object = com, Rule = this });
                    }
                }
                else
                {
                    var maxIrs = ProductService.GetArticlePropertyValue(irTarget.Mlfb, "MaxReaderCount");
                    // If MaxReaderCount is also missing, no limit is checked. Several changed
                    // connections from the same device can each add a violation for it.
                    if (!maxIrs.IsNull && connectionsIt.Count > maxIrs.AsInt())
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation() { Object = com, Rule = this });
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            // At least one new connection should exist to check something
            return RuleHelper.GetChangedConnections(ChangeTrackingService, "IdentCommunication").Any();
        }
    }
}
