/*
 * Reuses the base article-creation auto rule for application software migration devices. When
 * narrows the devices to those whose DeviceTypeId is "ApplicationSoftwareMigration", and Then
 * marks this rule type as done after the base work.
 */
namespace Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto
{
    using Base;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;

    public class CreateArticleAutoRule : BaseCreateArticleAutoRule
    {
        #region Methods

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            return this.IterateDevices((d) => "ApplicationSoftwareMigration" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            this.MarkAsDone<CreateArticleAutoRule>();
        }

        #endregion
    }
}
