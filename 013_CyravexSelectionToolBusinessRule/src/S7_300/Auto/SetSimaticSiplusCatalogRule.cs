using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Setzt die Geräte-Taxonomie wenn notwendig um
    /// </summary>
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        /// <summary>
        /// Then-Part vor den Bauteiländerungen
        /// </summary>
        public override void Then()
        {
            // first do actions from base rule
            base.Then();

            // add RulePassedFact
            this.FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return this.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
    }


}
