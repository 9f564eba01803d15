using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Rs485isCoupler.Auto
{
    /// <summary>
    /// Gives an RS485 IS coupler without an article its base article from "BasicMlfb".
    /// </summary>
    public class CreateArticleAutoRule : BaseCreateArticleAutoRule
    {
        public override void Then()
        {
            base.Then();
            MarkAsDone<CreateArticleAutoRule>();
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "Rs485isCoupler" == d.DeviceTypeId);
        }
    }
}
