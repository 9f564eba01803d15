/*
 * ET200_AL variant of BaseSetArticlePropertiesAutoRule. When() restricts the base check to devices
 * with type id "ET200_AL", and Then() runs the base action before inserting this rule's
 * RulePassedFact.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
	{
		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
		}

		public override void Then()
		{
			base.Then();
			FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
		}
	}
}
