namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    /// <summary>
    /// Direction of a mapping association between two groups.
    /// </summary>
    public enum MappingAssociationModes
    {
        Source,
        Target
    }
}
