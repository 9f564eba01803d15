namespace Cyravex.SelectionTool.Business.Rules.Facts
{
    using Cyravex.Rule.Fact;

    /// <summary>
    /// Marker fact interface; the presence of a fact of this type alone carries the meaning.
    /// </summary>
    public interface IUseMixedModulesFact : IFact
    {
    }
}
