using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto
{
    /// <summary>
    /// Gives a software controller without article its base article, then marks itself done.
    /// </summary>
    public class CreateArticleAutoRule : BaseCreateArticleAutoRule
    {
        public override void Then()
        {
            base.Then();

            // AllAutoRulesCompletedRule waits for this fact.
            MarkAsDone<CreateArticleAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_1500_Software_Controller" == d.DeviceTypeId);
        }
    }
}
