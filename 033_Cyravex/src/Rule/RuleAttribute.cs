namespace Cyravex.Rule
{
    /// <summary>
    /// Describes a rule class: the text ids of its display name and description, whether it only
    /// produces facts, whether its violations may be collapsed, and for grouped rules the group,
    /// whether a violation may be ignored once or for ever, and the order within the group.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class RuleAttribute : System.Attribute
    {
        public RuleAttribute()
        {
        }

        public RuleAttribute(Attribute.RuleData.RuleGroup ruleGroup, bool ignorableOnce, bool ignorableForever, int order)
        {
            RuleGroup = ruleGroup;
            IgnorableOnce = ignorableOnce;
            IgnorableForever = ignorableForever;
            Order = order;
        }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public bool IgnorableForever { get; private set; }

        public bool IgnorableOnce { get; private set; }

        public bool IsDeflatable { get; set; }

        public bool IsFact { get; set; }

        public int Order { get; private set; }

        public Attribute.RuleData.RuleGroup? RuleGroup { get; private set; }
    }
}
