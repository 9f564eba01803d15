using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule.Fact;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX500.Auto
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
			if (!base.When())
			{
				return false;
			}

			// Each step must be done before this rule fires; a rule left out of this list would no
			// longer hold back the checking rules.
			if (!IsDone<Cyravex.SelectionTool.Business.Rules.GeneralInitial.ArticleInWrongDeviceTypeRule>())
			{
				return false;
			}

			if (!IsDone<NotExistsRackAutoRule>())
			{
				return false;
			}

			if (!IsDone<SetRackInfoAutoRule>())
			{
				return false;
			}

			if (!IsDone<SetSlotsToModulesAutoRule>())
			{
				return false;
			}

			// The supply-module rule is checked last because it waits for the rack rules itself.
			if (!IsDone<CreateDc24VoltNetworkInterfaceAutoRule>())
			{
				return false;
			}

			return true;
		}
	}
}
