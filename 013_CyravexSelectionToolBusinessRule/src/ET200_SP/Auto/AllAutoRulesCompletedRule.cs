/*
 * Acts as a completion gate for the ET200_SP automatic rules. When succeeds only if the base check
 * passes and a passed fact exists for each of the nineteen rules it lists. Then records a passed
 * fact for this rule itself. The rules in this document publish such facts at the end of their own
 * Then, so this rule fires only after they have run, and other rules can wait in turn on the fact
 * it inserts.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            // Marks this rule with the same "Auto" type that ColorCodeLabelAutoRule sets.
            base.RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            // Inserted after base.Then, so the fact exists only once the base step has run; rules
            // that wait on overall completion resolve this fact type.
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            // The checks run in sequence and return false at the first missing fact, so their
            // order changes only how soon a failure stops the method, not the result.
            if (!base.When())
            {
                return false;
            }

            // FirstOrDefault returns null when no fact of this type has been inserted, meaning the
            // named rule has not yet finished its Then.
            if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<ColorCodeLabelAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<NotExistsEt200AlRackAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<DisableRackOrderAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SlotDistanceAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<ReferenceLabelAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<AddPlugForDirectConnectionAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<FindLoadGroupsAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<RestructureBaseUnitsAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<TerminalElementAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<RenameSlotByEt200AlAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<ImWithCpuChangeSlotNamesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // This prerequisite comes from the Motion.Auto namespace, so completion also waits on
            // a rule outside the ET200_SP rule set.
            if (FactLocator.Resolve<IRulePassedFact<Motion.Auto.AutoCompleteCamNumbersDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            if (FactLocator.Resolve<IRulePassedFact<DisableSizerCpuSlotAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }

            // Reached only when every listed fact is present.
            return true;
        }
    }
}
