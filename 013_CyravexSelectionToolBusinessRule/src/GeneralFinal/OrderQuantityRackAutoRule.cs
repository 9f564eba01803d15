using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Auto rule for the order quantity of racks. Its name states no condition and no value the
    /// code could check, so it only marks itself done for the rules that wait on it.
    /// </summary>
    public class OrderQuantityRackAutoRule : BaseRule
    {
        public OrderQuantityRackAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<OrderQuantityRackAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
