namespace Cyravex.Rule.Attribute
{
    /// <summary>
    /// Values a <see cref="RuleAttribute"/> refers to.
    /// </summary>
    public static class RuleData
    {
        /// <summary>
        /// The group a rule is shown and ordered in.
        /// </summary>
        public enum RuleGroup
        {
            RuleGroup2 = 2,
            RuleGroup3 = 3
        }
    }
}
