using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    ///     Rule to check device configuration for value x(3).
    /// </summary>
    public class DeratingX3InfoRule : DeratingBaseRule, IAcknowledgebalRule
    {
        public DeratingX3InfoRule()
        {
            // Info variant; it reports without retracting facts.
            RuleType = "Info";
        }

        protected override string DeratingType
        {
            // Matched exactly against NotSupported.
            get { return "x(3)"; }
        }
    }
}
