namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    /// Icon shown beside an information option.
    /// </summary>
    public enum IconTypes
    {
        None
    }
}
