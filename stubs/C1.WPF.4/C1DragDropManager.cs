// Stand-in for ComponentOne's C1DragDropManager (not served by any registry): registered sources start a WPF drag
// when the left button moves them past the system drag distance; registered targets raise DragOver and DragDrop
// with the source and the effect chosen in DragOver. While dragging, Canvas lies over the window (in its adorner
// layer) and shows SourceMarker and TargetMarker around the source and the target.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF
{
    public enum DragDropEffect
    {
        None,
        Move
    }

    public class DragDropEventArgs : EventArgs
    {
        private readonly DragEventArgs _args;

        internal DragDropEventArgs(UIElement dragSource, DragEventArgs args, DragDropEffect effect)
        {
            DragSource = dragSource;
            _args = args;
            Effect = effect;
        }

        public UIElement DragSource { get; }

        public DragDropEffect Effect { get; set; }

        /// <summary>
        /// The pointer position relative to <paramref name="relativeTo"/>, or to the window's root when it is null.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) => _args.GetPosition(relativeTo ?? C1DragDropManager.RootOf(DragSource));
    }

    public class C1DragDropManager
    {
        private UIElement _pressed;
        private Point _pressedAt;
        private UIElement _dragSource;
        private DragDropEffect _effect;
        private CanvasAdorner _overlay;

        public C1DragDropManager()
        {
            Canvas = new Canvas { IsHitTestVisible = false };
            SourceMarker = new Border { BorderBrush = Brushes.DodgerBlue, BorderThickness = new Thickness(2) };
            TargetMarker = new Border { BorderBrush = Brushes.OrangeRed, BorderThickness = new Thickness(2) };
            Canvas.Children.Add(SourceMarker);
            Canvas.Children.Add(TargetMarker);
        }

        public event EventHandler<DragDropEventArgs> DragOver;

        public event EventHandler<DragDropEventArgs> DragDrop;

        public Canvas Canvas { get; }

        public FrameworkElement SourceMarker { get; }

        public FrameworkElement TargetMarker { get; }

        internal static UIElement RootOf(Visual visual) => PresentationSource.FromVisual(visual)?.RootVisual as UIElement;

        public void RegisterDragSource(UIElement source)
        {
            source.PreviewMouseLeftButtonDown -= OnPreviewMouseDown;
            source.PreviewMouseLeftButtonDown += OnPreviewMouseDown;
            source.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown));
            source.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
            source.MouseMove -= OnMouseMove;
            source.MouseMove += OnMouseMove;
        }

        public void RegisterDropTarget(UIElement target)
        {
            target.AllowDrop = true;
            target.DragOver -= OnDragOver;
            target.DragOver += OnDragOver;
            target.Drop -= OnDrop;
            target.Drop += OnDrop;
        }

        // The tunnelling event reaches the outermost source first and forgets an earlier press; the bubbling one
        // reaches the innermost source first, and that one becomes the pressed source.
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e) => _pressed = null;

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_pressed == null)
            {
                _pressed = (UIElement)sender;
                _pressedAt = e.GetPosition(_pressed);
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragSource != null || sender != _pressed || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Vector moved = e.GetPosition(_pressed) - _pressedAt;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            _dragSource = _pressed;
            _pressed = null;
            ShowOverlay();
            try
            {
                System.Windows.DragDrop.DoDragDrop(_dragSource, new DataObject(typeof(C1DragDropManager), this), DragDropEffects.Move);
            }
            finally
            {
                HideOverlay();
                _dragSource = null;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (_dragSource == null)
            {
                return;
            }

            PlaceMarker(TargetMarker, (FrameworkElement)sender);
            var args = new DragDropEventArgs(_dragSource, e, DragDropEffect.Move);
            DragOver?.Invoke(this, args);
            _effect = args.Effect;
            e.Effects = _effect == DragDropEffect.Move ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (_dragSource == null)
            {
                return;
            }

            DragDrop?.Invoke(this, new DragDropEventArgs(_dragSource, e, _effect));
            e.Handled = true;
        }

        private void ShowOverlay()
        {
            var root = (Window.GetWindow(_dragSource)?.Content as UIElement) ?? _dragSource;
            var layer = AdornerLayer.GetAdornerLayer(root);
            if (layer == null)
            {
                return;
            }

            _overlay = new CanvasAdorner(root, Canvas);
            layer.Add(_overlay);
            SourceMarker.Visibility = Visibility.Visible;
            TargetMarker.Visibility = Visibility.Collapsed;
            PlaceMarker(SourceMarker, _dragSource as FrameworkElement);
        }

        private void HideOverlay()
        {
            if (_overlay != null)
            {
                AdornerLayer.GetAdornerLayer(_overlay.AdornedElement)?.Remove(_overlay);
                _overlay.Detach();
                _overlay = null;
            }
        }

        private void PlaceMarker(FrameworkElement marker, FrameworkElement element)
        {
            if (_overlay == null || element == null)
            {
                return;
            }

            Point topLeft = element.TransformToVisual(Canvas).Transform(new Point());
            Canvas.SetLeft(marker, topLeft.X);
            Canvas.SetTop(marker, topLeft.Y);
            marker.Width = element.ActualWidth;
            marker.Height = element.ActualHeight;
        }

        /// <summary>
        /// Hosts the drag canvas over the adorned element.
        /// </summary>
        private class CanvasAdorner : Adorner
        {
            private readonly Canvas _canvas;

            public CanvasAdorner(UIElement adorned, Canvas canvas) : base(adorned)
            {
                _canvas = canvas;
                IsHitTestVisible = false;
                AddVisualChild(canvas);
            }

            public void Detach() => RemoveVisualChild(_canvas);

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => _canvas;

            protected override Size MeasureOverride(Size constraint)
            {
                _canvas.Measure(constraint);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                _canvas.Arrange(new Rect(finalSize));
                return finalSize;
            }
        }
    }
}
