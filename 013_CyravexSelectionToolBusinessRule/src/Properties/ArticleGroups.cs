namespace Cyravex.SelectionTool.Business.Rules.Properties
{
    /// <summary>
    /// The article group names of <see cref="Cyravex.Business.SelectionTool.Model.Helper.ArticleGroups"/>,
    /// reachable as <c>Properties.ArticleGroups</c> from the rules.
    /// </summary>
    public class ArticleGroups : Cyravex.Business.SelectionTool.Model.Helper.ArticleGroups
    {
    }
}
