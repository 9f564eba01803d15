namespace Cyravex.Rule
{
    /// <summary>
    /// Links a rule to the text snippet (TextId) that documents it for a device type; snippets of
    /// one device type are sorted by SortOrderHint.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public class LdmlSnippetTextAttribute : System.Attribute
    {
        public LdmlSnippetTextAttribute(LdmlSnippetType type, LdmlSnippetScope scope)
        {
            Type = type;
            Scope = scope;
        }

        public string DeviceTypeId { get; set; }

        public LdmlSnippetScope Scope { get; private set; }

        public int SortOrderHint { get; set; }

        public string TextId { get; set; }

        public LdmlSnippetType Type { get; private set; }
    }

    /// <summary>
    /// What a snippet describes.
    /// </summary>
    public enum LdmlSnippetType
    {
        Rule
    }

    /// <summary>
    /// What a snippet applies to.
    /// </summary>
    public enum LdmlSnippetScope
    {
        Device
    }
}
