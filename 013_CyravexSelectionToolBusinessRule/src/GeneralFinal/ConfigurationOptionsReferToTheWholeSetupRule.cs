using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Informs once that the configuration options besides the base option refer to the whole
    /// setup, not to one device. Once marked done (also by other rules) it stays silent.
    /// </summary>
    public class ConfigurationOptionsReferToTheWholeSetupRule : BaseRule
    {
        public ConfigurationOptionsReferToTheWholeSetupRule()
        {
            RuleType = RuleTypes.Info;
        }

        public override void Then()
        {
            base.Then();

            foreach (var option in SolutionGraph.GetConfigurationOptions().Where(option => !option.IsBaseOption))
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = option, Rule = this });
            }
            MarkAsDone<ConfigurationOptionsReferToTheWholeSetupRule>();
        }

        public override bool When()
        {
            return base.When()
                && !IsDone<ConfigurationOptionsReferToTheWholeSetupRule>()
                && SolutionGraph.GetConfigurationOptions().Any(option => !option.IsBaseOption);
        }
    }
}
