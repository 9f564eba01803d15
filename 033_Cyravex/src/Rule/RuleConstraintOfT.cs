/*
 * Generic constraint result whose Object is typed as T. Type starts as Constraint, and everything
 * else is left to the caller.
 */
namespace Cyravex.Rule
{
    public class RuleConstraint<T> : IWhenResult<T>
    {
        public RuleConstraint()
        {
            Type = WhenResultType.Constraint;
        }

        #region Properties

        public object[] InvolvedObjects { get; set; }

        public T Object { get; set; }

        public IRule Rule { get; set; }

        public WhenResultType Type { get; set; }

        #endregion
    }
}
