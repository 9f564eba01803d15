/*
 * Reuses the base set-configuration-incomplete auto rule for application software migration
 * devices. When first needs the base check, then keeps only devices whose DeviceTypeId is
 * "ApplicationSoftwareMigration". Then marks this rule type as done after the base work.
 */
namespace Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto
{
    using Base;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;

    public class SetConfigurationIncompleteAutoRule : BaseSetConfigurationIncompleteAutoRule
    {
        #region Methods

        public override void Then()
        {
            base.Then();

            this.MarkAsDone<SetConfigurationIncompleteAutoRule>();
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            return this.IterateDevices((d) => "ApplicationSoftwareMigration" == d.DeviceTypeId);
        }

        #endregion
    }
}
