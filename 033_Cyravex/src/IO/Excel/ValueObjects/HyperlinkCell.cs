namespace Cyravex.IO.Excel.ValueObjects
{
    /// <summary>
    /// A commentable cell value that links to Path.
    /// </summary>
    public class HyperlinkCell : CommentCell
    {
        public string Path { get; set; }
    }
}
