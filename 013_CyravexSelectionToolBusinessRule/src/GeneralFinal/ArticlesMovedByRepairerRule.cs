using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// This rule produces a warning for every device whose articles were moved by the repairer.
    /// </summary>
    public class ArticlesMovedByRepairerRule : BaseDeviceRule, IAcknowledgebalRule
    {
        public ArticlesMovedByRepairerRule() => this.RuleType = "Warning";

        /// <summary>
        /// Property values are parsed as text, so anything that does not parse as a bool counts as
        /// false.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (bool.TryParse(device.GetProperty("ArticleMovedByRepairer")?.ToString(), out var articlesMovedByRepairer) &&
                articlesMovedByRepairer)
                this.WhenResults.Add(new RuleConstraint(device, this));
        }

        public override bool When()
        {
            // Every device is visited; the filtering happens in OnDeviceSelected.
            return base.When() && IterateDevices(device => true);
        }

        /// <summary>
        /// Is fired if When() returns true.
        /// Adds a new rule violation
        /// </summary>
        public override void Then()
        {
            base.Then();

            //In der ThenMethod wird definiert, welche Fakten bzw., welche Regelverletzungen daraus erzeugt werden
            foreach (var device in this.GetWhenResultObjects<Device>())
                this.ConstraintViolations.Add(new RuleConstraintViolation {Object = device,InvolvedObjects = new object[] { device.Name },Rule = this});
        }
    }
}
