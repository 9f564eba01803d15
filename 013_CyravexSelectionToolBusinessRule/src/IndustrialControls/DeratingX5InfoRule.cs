using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    ///     Rule to check device configuration for value x(5).
    /// </summary>
    public class DeratingX5InfoRule : DeratingBaseRule, IAcknowledgebalRule
    {
        public DeratingX5InfoRule()
        {
            // Reported as information only; no facts are retracted.
            RuleType = "Info";
        }

        protected override string DeratingType
        {
            // Must match the NotSupported text exactly.
            get { return "x(5)"; }
        }
    }
}
