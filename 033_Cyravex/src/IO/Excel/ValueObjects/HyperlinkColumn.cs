namespace Cyravex.IO.Excel.ValueObjects
{
    /// <summary>
    /// A commentable column whose header links to Path.
    /// </summary>
    public class HyperlinkColumn : CommentColumn
    {
        public string Path { get; set; }
    }
}
