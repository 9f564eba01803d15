/*
 * Decides when the automatic rule phase for LOGO projects is finished. When returns true only
 * after base.When passes and a passed fact exists for each of six automatic rules: device
 * properties, wrong device type article, missing rack, rack length, 24V separator handling and
 * catalog. Then records this rule's own passed fact.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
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
            // Other rules can resolve this fact the same way this rule resolves the six facts in
            // When.
            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <summary>
        /// Regel auslösen wenn alle Auto-Regeln ausgeführt wurden
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;

            // FirstOrDefault() == null means no fact of that type has been inserted yet. The order
            // of the six checks only decides which missing fact ends the check first; the result
            // is the same.
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
                return false;

            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
                return false;

            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
                return false;

            if (FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null)
                return false;

            if (FactLocator.Resolve<IRulePassedFact<Handle24VFunctionModuleOn230VCpuAutoRule>>(this).FirstOrDefault() == null)
                return false;

            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
                return false;

            // Reached only when all six facts exist. No device or graph is inspected here; the
            // check rests entirely on inserted facts.
            return true;
        }
        #endregion
    }
}
