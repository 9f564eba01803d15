namespace Cyravex
{
    /// <summary>
    /// Options passed with the additional infos of a technical compare area.
    /// </summary>
    public enum TechnicalCompareOptions
    {
        ShowComparedArticleList,
        Groupselector,
        TwoColumns,
        TrustGraph,
        SelectArticle,
        Highlightcompare,
        EnableArticleSelection
    }
}
