namespace Cyravex.Business.ProductDefinition.Model.AccessoryMatrix
{
    /// <summary>
    /// Kind of an article mapping container.
    /// </summary>
    public enum ArticleMappingContainerType
    {
        AccessoryMatrix,
        Slots,
        MainModuleSlot
    }
}
