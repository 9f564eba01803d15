namespace Cyravex.Rule
{
    /// <summary>
    /// Represents an element which is able to correct violations of other rules automatically.
    /// </summary>
    public interface IRuleConstraintViolationCorrection
    {
        /// <summary>
        /// Corrects the passed <see cref="RuleConstraintViolation"/> and returns <see langword="True"/>,
        /// if constraint violation is corrected, otherwise <see langword="False"/>.
        /// </summary>
        /// <param name="violation"></param>
        /// <returns>True if constraint violation is corrected; otherwise false.</returns>
        bool Correct(RuleConstraintViolation violation);
    }
}
