namespace Cyravex.Business.ProductDefinition
{
    /// <summary>
    /// An element placed by its Sorting number among its siblings.
    /// </summary>
    public interface ISorting
    {
        int Sorting { get; set; }
    }
}
