/*
 * Abstract base for network rules that adds a solution-graph check after BaseRule's Then. Its When
 * passes the base result through unchanged.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseNetworkRule : BaseRule
    {
        public override void Then()
        {
            base.Then();

            // A missing graph raises a RuleException once base.Then has passed its own
            // product-service check.
            if (SolutionGraph == null)
            {
                throw new RuleException(this, "solution graph not set as global");
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return true;
        }
    }
}
