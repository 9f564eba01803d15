namespace Cyravex.SelectionTool.Business.Rules.Facts
{
    #region Using Directives

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule.Fact;

    #endregion

    /// <summary>
    /// Interface definition to resolve a list of wrappers for any articles stored in a wrong device within a solution.
    /// </summary>
    public interface IArticlesInWrongDeviceFact : IFact
    {
        /// <summary>
        /// The device whose articles are stored in a device of the wrong type.
        /// </summary>
        Device Device { get; }
    }
}
