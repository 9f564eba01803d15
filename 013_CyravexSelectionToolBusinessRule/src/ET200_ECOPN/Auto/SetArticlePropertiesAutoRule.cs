using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto
{
    /// <summary>
    /// Applies the base article property logic to ET200_ECOPN devices only.
    /// </summary>
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ECOPN" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<SetArticlePropertiesAutoRule>();
        }
    }
}
