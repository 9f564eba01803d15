namespace Cyravex.Windows.Markup.EnumerationExtension
{
    /// <summary>
    /// One member of an enumeration as it is listed to the user; converters read the enumeration value behind it.
    /// </summary>
    public class EnumerationMember
    {
        /// <summary>
        /// Gets or sets the enumeration value.
        /// </summary>
        public object Value { get; set; }
    }
}
