/*
 * Applies the behaviour of BaseSetConfigurationIncompleteAutoRule only to devices of type
 * OpenDevelopmentKit. After base.Then it sets the done marker that the Software
 * AllAutoRulesCompletedRule waits for. Its filter is narrower than the three types that
 * CreateArticleAutoRule handles.
 */
namespace Cyravex.SelectionTool.Business.Rules.Software.Auto {
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class SetConfigurationIncompleteAutoRule : BaseSetConfigurationIncompleteAutoRule {
        public override void Then() {
            base.Then();
            // The marker is set only after base.Then has run.
            this.MarkAsDone<SetConfigurationIncompleteAutoRule>();
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.IterateDevices(d => ("OpenDevelopmentKit" == d.DeviceTypeId))) {
                return false;
            }
            return true;
        }
    }
}
