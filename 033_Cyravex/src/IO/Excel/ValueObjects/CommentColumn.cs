using System.Data;

namespace Cyravex.IO.Excel.ValueObjects
{
    /// <summary>
    /// A column whose header shows DisplayText and carries a comment by Author.
    /// </summary>
    public class CommentColumn : DataColumn
    {
        public string Author { get; set; }

        public string Comment { get; set; }

        public string DisplayText { get; set; }

        public bool HasComment
        {
            get { return !string.IsNullOrEmpty(Comment); }
        }
    }
}
