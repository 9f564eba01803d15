using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel überprüft, ob alle Auto-Regeln erfüllt wurden.
    /// </summary>
    /// <remarks>
    /// Sollten Auto-Regeln fehlschlagen, so müssen evtl. weitere abhängige Regeln aufgerufen werden.
    /// Sollten gar keine fehlschlagen, so muss die Bewertungsphase angestoßen werden.
    /// </remarks>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// The passed fact of this rule marks the end of the auto phase.
        /// </summary>
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <summary>
        /// This rule fires only once every listed rule has inserted its passed fact. Any auto rule
        /// added to the S7_400 phase must also be checked here, or the next phase can start too
        /// early.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'ArticleInWrongDeviceTypeRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'CleanSlotVisibilityAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<CleanSlotVisibilityAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'MoveAllRightModulesAfter2SlotModuleAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<MoveAllRightModulesAfter2SlotModuleAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'HighCpus2SynchModulesAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<HighCpus2SynchModulesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'SetArticlePropertiesAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'SetDevicePropertiesAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'SetRackInfoAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<SetRackInfoAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'SetSlotsForModuleAutoRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<SetSlotsForModuleAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Stelle sicher, dass die Regel 'SetSimaticSiplusCatalogRule' erfüllt wurde.
            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            
            // All nine passed facts are present, so the auto phase counts as complete.
            return true;
        }
    }
}
