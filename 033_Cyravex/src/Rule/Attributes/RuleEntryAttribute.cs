namespace Cyravex.Rule.Attributes
{
    /// <summary>
    /// Places a rule in a scope and orders it within that scope (lower OrderInScope first).
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class RuleEntryAttribute : System.Attribute
    {
        public int OrderInScope { get; set; }

        public RuleScope Scope { get; set; }
    }

    /// <summary>
    /// Where a rule applies.
    /// </summary>
    public enum RuleScope
    {
        Local
    }
}
