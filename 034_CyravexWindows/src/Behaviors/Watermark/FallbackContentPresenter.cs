/*
 * Shows fallback content as an adorner sized exactly to the adorned control. The constructor
 * builds one ContentPresenter and registers it as the only visual child, which VisualChildrenCount
 * and GetVisualChild expose to layout and rendering.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cyravex.Windows.Behaviors.Watermark
{
    /// <summary>
    /// Adorner that lays the fallback content over the whole adorned control, placed like the
    /// control's own content. It takes no mouse input, so clicks reach the control.
    /// </summary>
    public class FallbackContentPresenter : Adorner
    {
        private readonly ContentPresenter _contentPresenter;

        public FallbackContentPresenter(UIElement adornedElement, object content) : base(adornedElement)
        {
            IsHitTestVisible = false;
            _contentPresenter = new ContentPresenter { Content = content };
            var control = adornedElement as Control;
            if (control != null)
            {
                // Padding becomes the margin, so the content starts where the control's own
                // content would. Padding and both alignments are copied once, so later changes on
                // the control are not followed.
                _contentPresenter.Margin = control.Padding;
                _contentPresenter.HorizontalAlignment = control.HorizontalContentAlignment;
                _contentPresenter.VerticalAlignment = control.VerticalContentAlignment;
            }
            AddVisualChild(_contentPresenter);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        /// <summary>
        /// The constraint is ignored: the control's rendered size is both the child's limit and the
        /// adorner's own size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
