// Stand-in for ComponentOne's C1Chart (not served by any registry): draws the axes of its ChartView, its data
// series and the view's layers over one plot area, and lists the series labels in each C1ChartLegend among its
// children (docked by DockPanel.Dock). The drawing is redone whenever series, axes or the size change.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using C1.WPF.C1Chart.Extended;

namespace C1.WPF.C1Chart
{
    public class ChartData
    {
        public ObservableCollection<DataSeries> Children { get; } = new ObservableCollection<DataSeries>();
    }

    public class C1ChartLegend : ItemsControl
    {
        public C1ChartLegend()
        {
            DisplayMemberPath = nameof(DataSeries.Label);
        }
    }

    public class ChartView
    {
        private Axis _axisX;
        private Axis _axisY;

        public ChartView()
        {
            Axes.CollectionChanged += (sender, e) => Attach();
            Layers.CollectionChanged += (sender, e) => Chart?.ShowLayers();
            AxisX = new Axis { AxisType = AxisType.X };
            AxisY = new Axis { AxisType = AxisType.Y };
        }

        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();

        public ObservableCollection<UIElement> Layers { get; } = new ObservableCollection<UIElement>();

        public Axis AxisX { get => _axisX; set { _axisX = value; Attach(); } }

        public Axis AxisY { get => _axisY; set { _axisY = value; Attach(); } }

        internal C1Chart Chart { get; set; }

        /// <summary>
        /// Turns a position relative to the chart into data coordinates of AxisX and AxisY.
        /// </summary>
        public Point PointToData(Point point)
        {
            var plot = Chart.TranslatePoint(point, Chart.PlotArea);
            var size = Chart.PlotArea.RenderSize;
            return new Point(AxisX.FromShare(plot.X / size.Width), AxisY.FromShare(1 - plot.Y / size.Height));
        }

        internal Point DataToPoint(Point data, Axis axisY = null)
        {
            var size = Chart.PlotArea.RenderSize;
            return new Point(AxisX.ToShare(data.X) * size.Width, (1 - (axisY ?? AxisY).ToShare(data.Y)) * size.Height);
        }

        internal void Attach()
        {
            foreach (var axis in Axes.Concat(new[] { AxisX, AxisY }).Where(axis => axis != null))
            {
                axis.View = this;
            }
            Chart?.Invalidate();
        }
    }

    [ContentProperty("Children")]
    public class C1Chart : Control
    {
        private static readonly Brush[] Palette = { Brushes.SteelBlue, Brushes.Orange, Brushes.SeaGreen, Brushes.IndianRed, Brushes.MediumPurple, Brushes.Goldenrod, Brushes.Teal, Brushes.SlateGray };

        private readonly DockPanel _root = new DockPanel { Background = Brushes.Transparent };
        private readonly Canvas _axes = new Canvas();
        private readonly Canvas _series = new Canvas { ClipToBounds = true };
        private ChartView _view;
        private bool _invalid;

        public C1Chart()
        {
            PlotArea = new Grid { Margin = new Thickness(60, 10, 60, 40) };
            PlotArea.Children.Add(_axes);
            PlotArea.Children.Add(_series);
            PlotArea.SizeChanged += (sender, e) => Invalidate();
            _root.Children.Add(PlotArea);
            AddVisualChild(_root);
            AddLogicalChild(_root);

            Data.Children.CollectionChanged += (sender, e) =>
            {
                foreach (var series in Data.Children)
                {
                    series.Chart = this;
                }
                Invalidate();
            };
            Children.CollectionChanged += OnChildrenChanged;
            View = new ChartView();
        }

        public ChartData Data { get; } = new ChartData();

        public ObservableCollection<UIElement> Children { get; } = new ObservableCollection<UIElement>();

        public ChartView View
        {
            get => _view;
            set
            {
                if (_view != null)
                {
                    _view.Chart = null;
                }
                _view = value;
                _view.Chart = this;
                _view.Attach();
                ShowLayers();
            }
        }

        internal Grid PlotArea { get; }

        protected override IEnumerator LogicalChildren => new object[] { _root }.GetEnumerator();

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _root;

        protected override Size MeasureOverride(Size constraint)
        {
            _root.Measure(constraint);
            return _root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (UIElement child in e.OldItems ?? new UIElement[0])
            {
                _root.Children.Remove(child);
            }
            foreach (UIElement child in e.NewItems ?? new UIElement[0])
            {
                _root.Children.Insert(_root.Children.Count - 1, child);
            }
            Invalidate();
        }

        internal void ShowLayers()
        {
            foreach (var layer in PlotArea.Children.OfType<UIElement>().Except(new UIElement[] { _axes, _series }).ToList())
            {
                PlotArea.Children.Remove(layer);
            }
            foreach (var layer in _view.Layers)
            {
                PlotArea.Children.Add(layer);
                var panel = layer as ChartPanel;
                if (panel != null)
                {
                    panel.Chart = this;
                }
            }
        }

        internal void Invalidate()
        {
            if (_invalid)
            {
                return;
            }
            _invalid = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(Draw));
        }

        private void Draw()
        {
            _invalid = false;
            _axes.Children.Clear();
            _series.Children.Clear();
            foreach (var legend in Children.OfType<C1ChartLegend>())
            {
                legend.ItemsSource = Data.Children.Where(series => series.Display != SeriesDisplay.HideLegend && series.Label != null).ToList();
            }

            var size = PlotArea.RenderSize;
            if (size.Width <= 0 || size.Height <= 0 || _view.AxisX == null || _view.AxisY == null)
            {
                return;
            }

            DrawAxis(_view.AxisX, size);
            foreach (var axis in new[] { _view.AxisY }.Concat(_view.Axes.Where(axis => axis.AxisType == AxisType.Y && axis != _view.AxisY)))
            {
                DrawAxis(axis, size);
            }
            // Only Bar series and YFunctionSeries are drawn in this stub, so series of the other
            // chart types, such as lines, leave no mark, while C1Chart draws every chart type it
            // offers.
            DrawBars(size);
            DrawFunctions(size);
            foreach (UIElement layer in _view.Layers)
            {
                layer.InvalidateArrange();
            }
        }

        private void DrawAxis(Axis axis, Size size)
        {
            var isX = axis.AxisType == AxisType.X;
            var right = !isX && axis.PlotAreaIndex != 0;
            foreach (var mark in axis.Marks())
            {
                var share = axis.ToShare(mark.Key);
                var at = isX ? share * size.Width : (1 - share) * size.Height;
                var stroke = mark.Value != null || axis.ItemsSource != null ? axis.MajorGridStroke : axis.MinorGridStroke;
                if (stroke != null)
                {
                    _axes.Children.Add(isX ? new Line { X1 = at, X2 = at, Y2 = size.Height, Stroke = stroke } : new Line { Y1 = at, Y2 = at, X2 = size.Width, Stroke = stroke });
                }
                if (mark.Value != null)
                {
                    var label = new TextBlock { Text = mark.Value };
                    label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Canvas.SetLeft(label, isX ? at - label.DesiredSize.Width / 2 : right ? size.Width + 4 : -label.DesiredSize.Width - 4);
                    Canvas.SetTop(label, isX ? size.Height + 2 : at - label.DesiredSize.Height / 2);
                    _axes.Children.Add(label);
                }
            }

            if (axis.Title != null)
            {
                var title = new ContentControl { Content = axis.Title };
                if (!isX)
                {
                    title.LayoutTransform = new RotateTransform(-90);
                }
                title.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                Canvas.SetLeft(title, isX ? (size.Width - title.DesiredSize.Width) / 2 : right ? size.Width + 40 : -60);
                Canvas.SetTop(title, isX ? size.Height + 20 : (size.Height - title.DesiredSize.Height) / 2);
                _axes.Children.Add(title);
            }
        }

        /// <summary>
        /// Bar series on the same Y axis are stacked along X: each value starts where the value of the same index in
        /// the series before ended. Hidden series take their place in the stack without being drawn.
        /// </summary>
        private void DrawBars(Size size)
        {
            foreach (var stack in Data.Children.Where(series => series.ChartType == ChartType.Bar && !(series is YFunctionSeries)).GroupBy(series => series.AxisY))
            {
                var axisY = _view.Axes.FirstOrDefault(axis => axis.Name == stack.Key) ?? _view.AxisY;
                var ends = new double[0];
                foreach (var series in stack)
                {
                    var values = (series.ValuesSource ?? new object[0]).Cast<object>().Select(Convert.ToDouble).ToList();
                    Array.Resize(ref ends, Math.Max(ends.Length, values.Count));
                    for (var index = 0; index < values.Count; index++)
                    {
                        var start = ends[index];
                        if (double.IsNaN(values[index]))
                        {
                            continue;
                        }
                        ends[index] += values[index];
                        if (series.Visibility != Visibility.Visible)
                        {
                            continue;
                        }

                        var from = _view.DataToPoint(new Point(start, index + 0.35), axisY);
                        var to = _view.DataToPoint(new Point(ends[index], index - 0.35), axisY);
                        var bar = new Rect(Limit(from, size), Limit(to, size));
                        var element = series.CreatePlotElement(new RectangleGeometry(bar), index);
                        element.Fill = Palette[Data.Children.IndexOf(series) % Palette.Length];
                        element.Stroke = Brushes.DimGray;
                        _series.Children.Add(element);
                    }
                }
            }
        }

        private void DrawFunctions(Size size)
        {
            const int Steps = 100;
            foreach (var series in Data.Children.OfType<YFunctionSeries>().Where(series => series.Function != null && series.Visibility == Visibility.Visible))
            {
                var line = new StreamGeometry();
                using (var context = line.Open())
                {
                    for (var step = 0; step <= Steps; step++)
                    {
                        var y = series.Min + (series.Max - series.Min) * step / Steps;
                        var point = Limit(_view.DataToPoint(new Point(series.Function(y), y)), size);
                        if (step == 0)
                        {
                            context.BeginFigure(point, false, false);
                        }
                        else
                        {
                            context.LineTo(point, true, false);
                        }
                    }
                }
                var element = series.CreatePlotElement(line, 0);
                element.Stroke = Palette[Data.Children.IndexOf(series) % Palette.Length];
                element.StrokeThickness = 2;
                _series.Children.Add(element);
            }
        }

        // Keeps points of values off a logarithmic scale (0 or less) or far outside the plot drawable.
        private static Point Limit(Point point, Size size)
        {
            Func<double, double, double> limit = (value, length) => double.IsNaN(value) ? 0 : Math.Max(-length, Math.Min(2 * length, value));
            return new Point(limit(point.X, size.Width), limit(point.Y, size.Height));
        }
    }
}
