// Stand-in for ComponentOne's chart Axis (not served by any registry): a linear or logarithmic (LogBase) scale from
// Min to Max with grid lines at MajorUnit/MinorUnit steps, labels in AnnoFormat or, with ItemsSource, one label
// per item (ItemsLabelBinding) at the item's value (ItemsValueBinding).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace C1.WPF.C1Chart
{
    public enum AxisType
    {
        X,
        Y
    }

    public class Axis
    {
        private AxisType _axisType;
        private string _name;
        private object _title;
        private Brush _majorGridStroke = Brushes.DarkGray;
        private Brush _minorGridStroke;
        private double _logBase = double.NaN;
        private double _majorUnit = double.NaN;
        private double _minorUnit = double.NaN;
        private string _annoFormat;
        private double _min;
        private double _max = 1;
        private int _plotAreaIndex;
        private IEnumerable _itemsSource;
        private BindingBase _itemsValueBinding;
        private BindingBase _itemsLabelBinding;

        public AxisType AxisType { get => _axisType; set => Set(ref _axisType, value); }

        public string Name { get => _name; set => Set(ref _name, value); }

        public object Title { get => _title; set => Set(ref _title, value); }

        public Brush MajorGridStroke { get => _majorGridStroke; set => Set(ref _majorGridStroke, value); }

        public Brush MinorGridStroke { get => _minorGridStroke; set => Set(ref _minorGridStroke, value); }

        public double LogBase { get => _logBase; set => Set(ref _logBase, value); }

        public double MajorUnit { get => _majorUnit; set => Set(ref _majorUnit, value); }

        public double MinorUnit { get => _minorUnit; set => Set(ref _minorUnit, value); }

        public string AnnoFormat { get => _annoFormat; set => Set(ref _annoFormat, value); }

        /// <summary>
        /// Min and Max start at 0 and 1 in this stub and are never fitted to the data, unlike
        /// C1Chart, where an axis whose limits are left unset scales itself to the values of its
        /// series.
        /// </summary>
        public double Min { get => _min; set => Set(ref _min, value); }

        public double Max { get => _max; set => Set(ref _max, value); }

        /// <summary>
        /// 0 draws a Y axis on the left of the plot, any other value on the right.
        /// </summary>
        public int PlotAreaIndex { get => _plotAreaIndex; set => Set(ref _plotAreaIndex, value); }

        public IEnumerable ItemsSource { get => _itemsSource; set => Set(ref _itemsSource, value); }

        public BindingBase ItemsValueBinding { get => _itemsValueBinding; set => Set(ref _itemsValueBinding, value); }

        public BindingBase ItemsLabelBinding { get => _itemsLabelBinding; set => Set(ref _itemsLabelBinding, value); }

        internal ChartView View { get; set; }

        private bool IsLog => LogBase > 1 && Min > 0;

        private void Set<T>(ref T field, T value)
        {
            field = value;
            View?.Chart?.Invalidate();
        }

        /// <summary>
        /// The share (0 at Min, 1 at Max) of the axis length where <paramref name="value"/> lies.
        /// </summary>
        internal double ToShare(double value) => IsLog ? Math.Log(value / Min) / Math.Log(Max / Min) : (value - Min) / (Max - Min);

        internal double FromShare(double share) => IsLog ? Min * Math.Pow(Max / Min, share) : Min + share * (Max - Min);

        /// <summary>
        /// Grid and label positions: (value, text) for major marks, (value, null) for minor ones.
        /// </summary>
        internal IEnumerable<KeyValuePair<double, string>> Marks()
        {
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    var probe = new ContentControl { DataContext = item };
                    probe.SetBinding(ContentControl.ContentProperty, ItemsValueBinding ?? new Binding());
                    probe.SetBinding(FrameworkElement.TagProperty, ItemsLabelBinding ?? new Binding());
                    yield return new KeyValuePair<double, string>(Convert.ToDouble(probe.Content), Convert.ToString(probe.Tag));
                }
                yield break;
            }

            if (IsLog)
            {
                for (var decade = Math.Pow(LogBase, Math.Floor(Math.Log(Min, LogBase))); decade <= Max; decade *= LogBase)
                {
                    for (var step = 1; step < LogBase; step++)
                    {
                        var value = decade * step;
                        if (value >= Min && value <= Max)
                        {
                            yield return new KeyValuePair<double, string>(value, step == 1 ? Text(value) : null);
                        }
                    }
                }
                yield break;
            }

            var major = MajorUnit > 0 ? MajorUnit : (Max - Min) / 5;
            var minor = MinorUnit > 0 ? MinorUnit : major;
            for (var value = Math.Ceiling(Min / minor) * minor; value <= Max + minor / 1e6; value += minor)
            {
                var isMajor = Math.Abs(Math.IEEERemainder(value, major)) < minor / 1e6;
                yield return new KeyValuePair<double, string>(value, isMajor ? Text(value) : null);
            }
        }

        private string Text(double value) => value.ToString(AnnoFormat);
    }
}
