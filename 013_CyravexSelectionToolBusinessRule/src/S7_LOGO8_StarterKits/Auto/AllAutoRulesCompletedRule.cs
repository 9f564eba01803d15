using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8_StarterKits.Auto
{
    /// <summary>
    /// Regel AllAutoRulesCompletedRule
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fakt anlegen wenn die Regel ausgeführt wurde
        /// </summary>
        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <summary>
        /// Regel auslösen
        /// </summary>
        public override bool When()
        {
            // Fires whenever the base conditions hold; it has no dependency on other rule facts.
            if (!base.When())
                return false;

            // Its passed fact gates ProductAvailabilityInfoRule in the starter kit rules.
            return true;
        }
        #endregion
    }
}
