namespace Cyravex.IO.Excel.ValueObjects
{
    /// <summary>
    /// A cell value that shows DisplayText and carries a comment by Author.
    /// </summary>
    public class CommentCell
    {
        public string Author { get; set; }

        public string Comment { get; set; }

        public string DisplayText { get; set; }

        public bool HasComment
        {
            get { return !string.IsNullOrEmpty(Comment); }
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
