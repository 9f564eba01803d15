namespace Cyravex.Business.ProductDefinition.GraphComparison
{
    /// <summary>
    /// Change found for an element when two graphs are compared.
    /// </summary>
    public enum GraphComparisonResultTypes
    {
        None,
        EntityAdded,
        EntityRemoved,
        EntityModified
    }
}
