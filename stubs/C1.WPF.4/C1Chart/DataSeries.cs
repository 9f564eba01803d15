// Stand-in for ComponentOne's chart series (not served by any registry): a DataSeries holds values plotted as
// stacked horizontal bars (ChartType.Bar, one row per value index on its Y axis); a YFunctionSeries plots x = f(y)
// as a line between Min and Max. Every drawn shape is a PlotElement, announced by PlotElementLoaded/Unloaded.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.C1Chart
{
    public enum ChartType
    {
        Bar,
        LineSymbols
    }

    public enum SeriesDisplay
    {
        SkipNaN,
        HideLegend
    }

    public class DataPoint
    {
        internal DataPoint(int pointIndex)
        {
            PointIndex = pointIndex;
        }

        public int PointIndex { get; }
    }

    public class PlotElement : Shape
    {
        internal PlotElement(Geometry geometry, DataPoint dataPoint)
        {
            Geometry = geometry;
            DataPoint = dataPoint;
        }

        public DataPoint DataPoint { get; }

        internal Geometry Geometry { get; }

        protected override Geometry DefiningGeometry => Geometry;
    }

    public class DataSeries
    {
        private IEnumerable _valuesSource;
        private Visibility _visibility = Visibility.Visible;
        private SeriesDisplay _display;
        private string _label;
        private string _axisY;
        private ChartType _chartType;

        public event EventHandler PlotElementLoaded;

        public event EventHandler PlotElementUnloaded;

        public IEnumerable ValuesSource { get => _valuesSource; set => Set(ref _valuesSource, value); }

        public Visibility Visibility { get => _visibility; set => Set(ref _visibility, value); }

        public SeriesDisplay Display { get => _display; set => Set(ref _display, value); }

        public string Label { get => _label; set => Set(ref _label, value); }

        /// <summary>
        /// Name of the Y axis the series is drawn on; null for the chart view's AxisY.
        /// </summary>
        public string AxisY { get => _axisY; set => Set(ref _axisY, value); }

        public ChartType ChartType { get => _chartType; set => Set(ref _chartType, value); }

        internal C1Chart Chart { get; set; }

        protected void Set<T>(ref T field, T value)
        {
            field = value;
            Chart?.Invalidate();
        }

        internal PlotElement CreatePlotElement(Geometry geometry, int pointIndex)
        {
            var element = new PlotElement(geometry, new DataPoint(pointIndex));
            element.Loaded += (sender, e) => PlotElementLoaded?.Invoke(sender, EventArgs.Empty);
            element.Unloaded += (sender, e) => PlotElementUnloaded?.Invoke(sender, EventArgs.Empty);
            return element;
        }
    }
}

namespace C1.WPF.C1Chart.Extended
{
    public class YFunctionSeries : DataSeries
    {
        private Func<double, double> _function;
        private double _min;
        private double _max;

        /// <summary>
        /// Gives the x value for a y value.
        /// </summary>
        public Func<double, double> Function { get => _function; set => Set(ref _function, value); }

        public double Min { get => _min; set => Set(ref _min, value); }

        public double Max { get => _max; set => Set(ref _max, value); }
    }
}
