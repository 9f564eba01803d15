using System;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Controls
{
    /// <summary>
    /// A wrap panel that places each child on a fixed ItemWidth by ItemHeight grid and leaves the
    /// last row left-aligned.
    /// </summary>
    public class GhostPanel : WrapPanel
    {
        /// <summary>
        /// Starting x at ItemWidth leaves the first cell of the first row empty.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            //Copied from: http://stackoverflow.com/questions/3095783/how-to-align-last-row-in-a-uniformgrid
            //No need to reimplement, since a centered last row might be strange

            double x = ItemWidth;
            var y = 0.0;
            double rowHeight = ItemHeight;

            foreach (FrameworkElement child in InternalChildren)
            {
                // With ItemWidth 100 and width 350, cells sit at x 100, 200 and 0 on the next row,
                // and the row grows.
                if (x + ItemWidth > finalSize.Width) //need to move Control to next row

                {
                    if (x > 0) //go to next row

                    {
                        x = 0;
                        // y becomes the total height so far, so the next row begins below all
                        // previous ones.
                        y = rowHeight;
                        child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                        x += ItemWidth;
                    }
                    else //The control is bigger than the container, don't wrap

                    {
                        // The item is wider than the panel, so it stays in this row instead of
                        // wrapping forever.
                        child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                        x += ItemWidth;
                    }
                }
                else //fits into current row

                {
                    child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                    x += ItemWidth;
                }

                // rowHeight is the total height used, not the height of one row.
                rowHeight = Math.Max(rowHeight, y + ItemHeight);
            }

            return new Size(finalSize.Width, rowHeight);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Must mirror ArrangeOverride step by step, otherwise the measured and arranged sizes
            // differ.
            double x = ItemWidth;
            var y = 0.0;
            double rowHeight = ItemHeight;
            double maxWidth = ItemWidth;

            //Cache value, since accessing ItemWidth is expensive

            var childSize = new Size(ItemWidth, ItemHeight);

            foreach (FrameworkElement child in InternalChildren)
            {
                // Each child is measured at exactly one grid cell, whatever content it holds.
                child.Measure(childSize);
            }

            foreach (FrameworkElement child in InternalChildren)
            {
                if (x + ItemWidth > availableSize.Width) //need to move Control to next row

                {
                    if (x > 0) //go to next row

                    {
                        x = 0;
                        y = rowHeight;
                        x += ItemWidth;
                    }
                    else //The control is bigger than the container, don't wrap

                    {
                        x += ItemWidth;
                    }
                }
                else //fits into current row

                {
                    x += ItemWidth;
                }

                rowHeight = Math.Max(rowHeight, y + ItemHeight);
                // The width includes one extra cell beyond the last placed item.
                maxWidth = Math.Max(maxWidth, x + ItemWidth);
            }

            // Never reports more width than offered, because some layout code throws on that.
            if (maxWidth > availableSize.Width)
            {
                //Found some code that throws exceptions when smaller than requested width is given :-(
                //http://stackoverflow.com/questions/4579485/what-is-the-cause-of-this-arrangeoverride-argumentexception
                return new Size(availableSize.Width, rowHeight);
            }

            return new Size(maxWidth, rowHeight);
        }
    }
}
