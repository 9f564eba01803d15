using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
{
    /// <summary>
    /// Regel SetSimaticSiplusCatalogRule
    /// </summary>
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        #region Methods

        /// <summary>
        /// Fakt anlegen wenn die Regel ausgeführt wurde
        /// </summary>
        public override void Then()
        {
            base.Then();
            // This fact is one of the preconditions checked by the LOGO AllAutoRulesCompletedRule.
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        /// <summary>
        /// Regel auslösen wenn im Projekt das Device LOGO existiert
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            // Fires only when at least one device has type id "LOGO".
            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
        #endregion
    }
}
