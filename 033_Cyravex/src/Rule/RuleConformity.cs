/*
 * Result marking that an object conforms to a rule. The constructor tags it as Conformity, and all
 * other properties start unset.
 */
namespace Cyravex.Rule
{
    /// <summary>
    ///   RuleConformity structure
    /// </summary>
    public class RuleConformity : IWhenResult, IWhenResult<object>
    {
        public RuleConformity()
        {
            Type = WhenResultType.Conformity;
        }

        #region Properties

        public object[] InvolvedObjects { get; set; }

        public object Object { get; set; }

        public IRule Rule { get; set; }

        public WhenResultType Type { get; set; }

        #endregion
    }
}
