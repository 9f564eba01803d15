namespace Cyravex.IO.Excel.Styles
{
    /// <summary>
    /// Defines types of a border.
    /// </summary>
    public enum ThicknessTypes
    {
        /// <summary>
        /// None is 0, the default value of an unset field of this type.
        /// </summary>
        None, Thin, Medium, Thick
    }
}
