/*
 * Draws the selection rectangle as an adorner over its element, using one ContentPresenter that
 * holds a bordered, translucent Border offset by the presenter's Margin. MouseSelectorBehavior
 * positions it with ChangeLocation, which sets that margin, and sizes it with ChangeSize, which
 * sets the adorner's own Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Behaviors
{
    internal class MultiSelectionRect : Adorner
    {
        private readonly ContentPresenter _contentPresenter;

        #region Constructor

        public MultiSelectionRect(UIElement baseControl, Double startX, Double startY)
            : base(baseControl)
        {
            _contentPresenter = new ContentPresenter
            {
                Content = new Border()
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.RoyalBlue,
                    Background = new BrushConverter().ConvertFrom("#330000FF") as Brush
                },
                Margin = new Thickness(startX, startY, 0, 0)
    };
        }

        #endregion //Constructor

        #region Arrange Override

        /// <summary>
        /// Widens the arranged size by the margin offset so the border keeps its full size after
        /// the margin shifts it. For example, width 100 with left margin 30 arranges the presenter
        /// in 130, leaving 100 for the border.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Double sizeX =  finalSize.Width + _contentPresenter.Margin.Left;
            finalSize.Width = Math.Max(sizeX, 0);

            Double sizeY = finalSize.Height + _contentPresenter.Margin.Top;
            finalSize.Height = Math.Max(sizeY, 0);

            _contentPresenter.Arrange(new Rect(finalSize));

            return finalSize;
        }

        #endregion // Arrange Override

        public void ChangeLocation(double x, double y)
        {
            _contentPresenter.Margin = new Thickness(x, y, 0, 0);
            // UpdateLayout applies the change at once, during the mouse move.
            UpdateLayout();
        }

        public void ChangeSize(Double width, Double height)
        {
            Height = height;
            Width = width;
            UpdateLayout();
        }

        #region Visual Children Override

        /// <summary>
        /// The presenter is the only visual child, so the index is ignored.
        /// </summary>
        protected override Visual GetVisualChild(Int32 index)
        {
            return _contentPresenter;
        }

        #endregion //Visual Children Override

        protected override Int32 VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Measures the presenter against its last rendered size. While either dimension is
            // still zero, as before the first arrange, that size is returned instead of the
            // constraint.
            _contentPresenter.Measure(_contentPresenter.RenderSize);
            if (DoubleExtension.Equal(_contentPresenter.RenderSize.Width, 0) || DoubleExtension.Equal(_contentPresenter.RenderSize.Height, 0))
            {
                return _contentPresenter.RenderSize;
            }
            return constraint;
        }
    }
}
