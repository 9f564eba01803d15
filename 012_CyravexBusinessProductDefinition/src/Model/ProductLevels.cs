namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Levels a definition can sit at: product family, product type, or mapping.
    /// </summary>
    public enum ProductLevels
    {
        ProductFamily,
        ProductType,
        Mapping
    }
}
