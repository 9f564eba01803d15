/*
 * Ensures the solution has a configuration option container, then adds the base and default
 * options through ConfigurationOptionHelper and marks the rule as done.
 */
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class CreateDefaultConfigurationOptionsAutoRule : BaseRule
    {
        public CreateDefaultConfigurationOptionsAutoRule() => this.RuleType = "Auto";

        public override void Then()
        {
            base.Then();

            // The container returned here is passed to AddDefaultOptionsIfNeeded, so this call
            // must come first.
            var container = ConfigurationOptionHelper.CreateNewContainerIfNeeded(this.SolutionGraph.GetSolution(), SolutionGraph);
            ConfigurationOptionHelper.AddBaseOptionIfNeeded(this.SolutionGraph, this.TextProvider);
            ConfigurationOptionHelper.AddDefaultOptionsIfNeeded(container, this.SolutionGraph, this.TextProvider);

            MarkAsDone<CreateDefaultConfigurationOptionsAutoRule>();
        }
    }
}
