namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Role of an article in a product definition.
    /// </summary>
    public enum ArticleTypes
    {
        Normal,
        Mandatory,
        MainModule,
        Accessory,
        Plain
    }
}
