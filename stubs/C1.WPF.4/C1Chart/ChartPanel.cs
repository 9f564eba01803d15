// Stand-in for ComponentOne's ChartPanel and ChartPanelObject (not served by any registry): a chart layer that
// places each object at its DataPoint in data coordinates (a NaN coordinate stretches the object across that
// direction). With Action MouseMove an object follows the mouse over the chart; with LeftMouseButtonDrag it is
// dragged. A NaN coordinate stays NaN when the object moves.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF.C1Chart
{
    public enum ChartPanelAction
    {
        LeftMouseButtonDrag,
        MouseMove
    }

    public class ChartPanel : Panel
    {
        private C1Chart _chart;

        internal C1Chart Chart
        {
            get => _chart;
            set
            {
                if (_chart != null)
                {
                    _chart.MouseMove -= OnChartMouseMove;
                }
                _chart = value;
                if (_chart != null)
                {
                    _chart.MouseMove += OnChartMouseMove;
                }
            }
        }

        private void OnChartMouseMove(object sender, MouseEventArgs e)
        {
            foreach (var child in InternalChildren)
            {
                var item = child as ChartPanelObject;
                if (item?.Action == ChartPanelAction.MouseMove)
                {
                    item.MoveTo(e.GetPosition(_chart));
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
            }
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                var item = child as ChartPanelObject;
                var at = item != null && _chart != null ? _chart.View.DataToPoint(item.DataPoint) : new Point(double.NaN, double.NaN);
                var size = child.DesiredSize;
                double x = 0, y = 0, width = finalSize.Width, height = finalSize.Height;
                if (!double.IsNaN(at.X))
                {
                    width = size.Width;
                    x = item.HorizontalAlignment == HorizontalAlignment.Left ? at.X : item.HorizontalAlignment == HorizontalAlignment.Right ? at.X - width : at.X - width / 2;
                }
                if (!double.IsNaN(at.Y))
                {
                    height = size.Height;
                    y = item.VerticalAlignment == VerticalAlignment.Top ? at.Y : item.VerticalAlignment == VerticalAlignment.Bottom ? at.Y - height : at.Y - height / 2;
                }
                child.Arrange(new Rect(x, y, width, height));
            }
            return finalSize;
        }
    }

    public class ChartPanelObject : ContentControl
    {
        public static readonly DependencyProperty DataPointProperty = DependencyProperty.Register("DataPoint", typeof(Point), typeof(ChartPanelObject),
            new PropertyMetadata(new Point(double.NaN, double.NaN), OnDataPointChanged));

        public static readonly DependencyProperty ActionProperty = DependencyProperty.Register("Action", typeof(ChartPanelAction), typeof(ChartPanelObject),
            new PropertyMetadata(ChartPanelAction.LeftMouseButtonDrag));

        public event EventHandler DataPointChanged;

        public Point DataPoint
        {
            get { return (Point)GetValue(DataPointProperty); }
            set { SetValue(DataPointProperty, value); }
        }

        public ChartPanelAction Action
        {
            get { return (ChartPanelAction)GetValue(ActionProperty); }
            set { SetValue(ActionProperty, value); }
        }

        private C1Chart Chart => (Parent as ChartPanel)?.Chart;

        internal void MoveTo(Point position)
        {
            if (Chart == null)
            {
                return;
            }
            var data = Chart.View.PointToData(position);
            DataPoint = new Point(double.IsNaN(DataPoint.X) ? double.NaN : data.X, double.IsNaN(DataPoint.Y) ? double.NaN : data.Y);
        }

        private static void OnDataPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ChartPanelObject)d;
            (item.Parent as ChartPanel)?.InvalidateArrange();
            item.DataPointChanged?.Invoke(item, EventArgs.Empty);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Action == ChartPanelAction.LeftMouseButtonDrag && Chart != null)
            {
                e.Handled = CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured && Chart != null)
            {
                MoveTo(e.GetPosition(Chart));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }
    }
}
