namespace Cyravex.Structures
{
    /// <summary>
    /// Marks the parts of a structured context tree (container, context, group, category, element),
    /// the values that its patches add and remove.
    /// </summary>
    public interface IStructuredContextItem
    {
    }
}
