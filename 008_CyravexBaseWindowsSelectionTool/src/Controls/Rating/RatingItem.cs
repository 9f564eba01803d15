/*
 * Holds the state of one rating icon: whether it is filled.
 */
namespace Cyravex.Base.Windows.SelectionTool.Controls.Rating
{
    public class RatingItem
    {
        #region Properties

        public bool IsFilled { get; set; }

        #endregion
    }
}
