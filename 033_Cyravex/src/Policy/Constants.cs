/*
 * Category names for policy constraints and violations: Business, System and Technical.
 */
namespace Cyravex.Policy
{
    public struct Constants
    {
        #region Constants

        public struct Constraint
        {
            public const string Business = "Business";
            public const string System = "System";
            public const string Technical = "Technical";
        }

        /// <summary>
        /// Holds the same three strings as Constraint, so a constraint category and a violation
        /// category compare equal.
        /// </summary>
        public struct Violation
        {
            public const string Business = "Business";
            public const string System = "System";
            public const string Technical = "Technical";
        }

        #endregion
    }
}
