/*
 * Empty marker typed by a rule; CreateOptionGroupsFact retracts those whose rule type matches a
 * global rule.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;

    public class OptionRulePassedFact<T> : IRulePassedFact<T>, IFact where T : IRule
    {
    }
}
