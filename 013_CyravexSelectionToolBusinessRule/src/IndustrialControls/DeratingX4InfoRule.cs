using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    ///     Rule to check device configuration for value x(4).
    /// </summary>
    public class DeratingX4InfoRule : DeratingBaseRule, IAcknowledgebalRule
    {
        public DeratingX4InfoRule()
        {
            // An "Info" rule only reports, so DeratingBaseRule does not retract facts for it.
            RuleType = "Info";
        }

        protected override string DeratingType
        {
            // Must match the NotSupported text of a derating configuration exactly, because Equals
            // compares the whole string.
            get { return "x(4)"; }
        }
    }
}
