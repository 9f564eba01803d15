namespace Cyravex.IO.Excel.Styles
{
    /// <summary>
    /// Represents identifiers for style template settings.
    /// </summary>
    public enum StyleTemplates
    {
        /// <summary>
        /// Blue is 0 and Gray is 1; keep this order wherever the values are stored.
        /// </summary>
        Blue,
        Gray
    }
}
