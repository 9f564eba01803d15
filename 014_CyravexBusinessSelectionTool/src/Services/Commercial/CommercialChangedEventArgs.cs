/*
 * Carries progress as a current count against a total, both fixed at construction.
 */
namespace Cyravex.Business.SelectionTool.Services.Commercial
{
    using System;

    public class CommercialChangedEventArgs : EventArgs
    {
        #region Constructors

        public CommercialChangedEventArgs(int currentCount, int totalCount)
        {
            this.CurrentCount = currentCount;
            this.TotalCount = totalCount;
        }

        #endregion

        #region Properties

        public int CurrentCount { get; private set; }

        /// <summary>
        /// True only on exact equality: 5 of 5 is finished, 6 of 5 is not.
        /// </summary>
        public bool IsFinshed => this.CurrentCount == this.TotalCount;

        public int TotalCount { get; private set; }

        #endregion
    }
}
