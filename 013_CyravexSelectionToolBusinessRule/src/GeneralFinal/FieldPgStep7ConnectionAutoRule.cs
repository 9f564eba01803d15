using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Auto rule for the connection between a Field PG and its STEP 7 software. Its name states
    /// no condition and no change the code could check, so it only marks itself done for the rules
    /// that wait on it.
    /// </summary>
    public class FieldPgStep7ConnectionAutoRule : BaseRule
    {
        public FieldPgStep7ConnectionAutoRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<FieldPgStep7ConnectionAutoRule>();
        }

        public override bool When()
        {
            return base.When();
        }
    }
}
