namespace Cyravex.Business.ProductDefinition.Model.Article
{
    /// <summary>
    /// Kind of article an article mapping maps: A accessory, M module.
    /// </summary>
    public enum ArticleMappingType
    {
        A,
        M
    }
}
