/*
 * Acts as a completion gate for the auto rules. When succeeds only if base.When passes and a
 * passed fact exists for each of the eleven rules checked, and Then then inserts this rule's own
 * passed fact.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Regel, welche ausgeführt wird, wenn alle Auto-Regeln fertig sind.
    /// Dadurch ist die Regel-Collection immutable.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AllAutoRulesCompletedRule()
            : base()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Auto;
        }

        /// <summary>
        /// Then-Part
        /// </summary>
        public override void Then()
        {
            // The base actions run first, and only then is this rule's own fact inserted.
            base.Then();

            // add RulePassedFact
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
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

            // Each check resolves the passed facts of one rule and only tests whether any exists;
            // the first missing fact returns false. A rule added to this gate needs its own check
            // here, and it must insert its RulePassedFact in Then, as AdaptFailsafeTypeAutoRule
            // does.
            if (this.FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<AdaptFailsafeTypeAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<Im365SecondSlotAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SeparatorModuleAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetRackInfoAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<FrontConnectorCountChangeAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // This is reached only when all eleven passed facts were found.
            return true;
        }
    }
}
