/*
 * Immutable description of a printed page: header, footer, headline, orientation, a flag for a
 * bold last row, and column widths and text alignments keyed by integer. All values are set
 * through the constructor and read through properties.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Layout
{
    public class PageDescription
    {
        #region fields

        private readonly string _pageHeader;
        private readonly string _pageFooter;
        private readonly string _headline;
        /// <summary>
        /// readonly fixes only the reference. The dictionaries are stored and returned exactly as
        /// passed, so their contents remain changeable by anyone holding them.
        /// </summary>
        private readonly Dictionary<int, int> _columnWidth;
        private readonly Dictionary<int, string> _textAlignment;
        private readonly string _pageOrientation;
        private readonly bool _lastRowBold;

        /// <summary>
        /// These are suggested string values; nothing here checks that the alignment or orientation
        /// strings match them.
        /// </summary>
        public const string TextAlignmentLeft = "left";
        public const string TextAlignmentRight = "right";

        public const string PageOrientationLandscape = "landscape";
        public const string PageOrientationPortrait = "portrait";

        #endregion
        #region ctor
        /// <summary>
        /// Leaves every string and dictionary null and LastRowBold false.
        /// </summary>
        public PageDescription()
        {
        }

        public PageDescription(string pageHeader, string pageFooter, string headline
            , Dictionary<int, int> columnWidth, Dictionary<int, string> textAlignment, string pageOrientation
            , bool lastRowBold)
        {
            _pageHeader = pageHeader;
            _pageFooter = pageFooter;
            _headline = headline;
            _columnWidth = columnWidth;
            _textAlignment = textAlignment;
            _pageOrientation = pageOrientation;
            _lastRowBold = lastRowBold;
        }
        #endregion

        #region properties

        public string PageHeader => _pageHeader;
        public string PageFooter => _pageFooter;
        public string Headline => _headline;
        public string PageOrientation => _pageOrientation;
        public Dictionary<int, int> ColumnWidth => _columnWidth;
        public Dictionary<int, string> TextAlignment => _textAlignment;
        public bool LastRowBold => _lastRowBold;
        #endregion
    }
}
