namespace Cyravex.Rule
{
    /// <summary>
    /// Represents an type for a when resut of a rule.
    /// </summary>
    public enum WhenResultType
    {
        /// <summary>
        /// Constraint is 0, the default of an unset IWhenResult.Type.
        /// </summary>
        Constraint,

        ConstraintViolation,
        
        Conformity
    }
}
