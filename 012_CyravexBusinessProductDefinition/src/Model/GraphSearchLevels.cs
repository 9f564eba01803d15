namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// How deep a search walks below its start: Direct children only or Recursive.
    /// </summary>
    public enum GraphSearchLevels
    {
        Direct,
        Recursive
    }
}
