namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Levels a definition can sit at: product family, product type, mapping, module type, or the product definition itself.
    /// </summary>
    public enum ProductLevels
    {
        ProductFamily,
        ProductType,
        Mapping,
        ModuleType,
        Definition
    }
}
