using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXP200.Auto
{
	/// <summary>
	/// After all auto-rules are completed, this rule is set to complete.
	/// It is required to avoid termination of the rule process if the
	/// ExceptionRule adds new contents.
	/// </summary>
	public class AllAutoRulesCompletedRule : BaseRule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AllAutoRulesCompletedRule"/> class.
		/// </summary>
		public AllAutoRulesCompletedRule()
		{
			RuleType = RuleTypes.Auto;
		}

		/// <summary>
		/// Adds the rule completed fact.
		/// </summary>
		public override void Then()
		{
			base.Then();

			MarkAsDone<AllAutoRulesCompletedRule>();
		}

		/// <summary>
		/// Is true, if all auto rules completed.
		/// </summary>
		/// <returns>
		/// true, if the rule has facts to process
		/// </returns>
		public override bool When()
		{
			// Here the rule waits only for the supply-module rule before the checking rules may
			// run.
			if (!base.When())
			{
				return false;
			}

			if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
			{
				return false;
			}

			return true;
		}
	}
}
