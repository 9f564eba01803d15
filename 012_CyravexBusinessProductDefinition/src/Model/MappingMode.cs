namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Flags naming the roles (family, mapping source, target, the mapping itself) an element or a processing run takes part in.
    /// </summary>
    [System.Flags]
    public enum MappingMode
    {
        None = 0,
        Family = 1,
        MappingSource = 2,
        MappingTarget = 4,
        MappintItSelf = 8,
        Optional = 16
    }
}
