/*
 * Draws a WPF chart comparing objectives for a reader. Each objective gets one bar row on a
 * right-hand axis, split into a hidden offset, a ring segment and a code-point segment. Each
 * objective also gets one line that links field of view to reading distance. Every data-related
 * property change calls UpdateDataSeries, which clears the chart data, rebuilds all series and
 * puts the two markers back on the selected objective's line. Mouse down and mouse up switch the
 * vertical marker into and out of a follow-the-mouse mode, and mouse up commits SelectedDataPoint.
 * Clicking a bar sets SelectedObjective, which triggers a full rebuild and re-applies the bar
 * highlighting.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;

	using C1.WPF.C1Chart;
	using C1.WPF.C1Chart.Extended;

	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
		Justification="Windows will take care of disposing")]
	[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="pF",
		Justification="Here, F means field.")]
	internal partial class IdentChart : UserControl
	{
		/// <summary>
		/// The three bar series refer to the right-hand axis by this name through their AxisY
		/// string, so the name must match _axisY2.Name.
		/// </summary>
		private const string StackedBarRowAxisName = "StackedBarRowAxis";

		/// <summary>
		/// The axis objects live for the whole life of the control. UpdateDataSeries clears only
		/// the chart data, so these axes and their titles survive every rebuild.
		/// </summary>
		private readonly Axis _axisX = new Axis();
		private readonly Axis _axisY1 = new Axis();
		private readonly Axis _axisY2 = new Axis();

		//Data plotted as stacked bars, where each row is one objective.
		private readonly DataSeries _offsetSeries = new DataSeries();

		/// <summary>
		/// These bar series are reused across rebuilds. Their plot-element handlers are attached
		/// once in InitializeSeries, so they must not be recreated elsewhere.
		/// </summary>
		private readonly DataSeries _withIntermediateRingsSeries = new DataSeries();
		private readonly DataSeries _withoutIntermediateRingsSeries = new DataSeries();
		/// <summary>
		/// Two-way by default, so a bar click reaches the bound source. Any change rebuilds every
		/// series, and the reloaded bars then pick up the new highlighting in OnPlotElementLoaded.
		/// </summary>
		public static readonly DependencyProperty SelectedObjectiveProperty = DependencyProperty.Register("SelectedObjective", typeof(ObjectiveData), typeof(IdentChart), new FrameworkPropertyMetadata(null, OnDataSeriesSourceChanged) { BindsTwoWayByDefault = true });
		public static readonly DependencyProperty ObjectivesProperty = DependencyProperty.Register("Objectives", typeof(IEnumerable<ObjectiveData>), typeof(IdentChart), new PropertyMetadata(null, OnDataSeriesSourceChanged));
		public static readonly DependencyProperty ReaderProperty = DependencyProperty.Register("Reader", typeof(ReaderData), typeof(IdentChart), new PropertyMetadata(null, OnDataSeriesSourceChanged));
		public static readonly DependencyProperty AxisXTitleProperty = DependencyProperty.Register("AxisXTitle", typeof(object), typeof(IdentChart), new PropertyMetadata(null, OnAxisTitleChanged));
		public static readonly DependencyProperty AxisY1TitleProperty = DependencyProperty.Register("AxisY1Title", typeof(object), typeof(IdentChart), new PropertyMetadata(null, OnAxisTitleChanged));
		public static readonly DependencyProperty AxisY2TitleProperty = DependencyProperty.Register("AxisY2Title", typeof(object), typeof(IdentChart), new PropertyMetadata(null, OnAxisTitleChanged));
		/// <summary>
		/// UpdateDataSeries does nothing while this is zero or negative, because CodePointDimension
		/// divides by it.
		/// </summary>
		public static readonly DependencyProperty PixelPerDotProperty = DependencyProperty.Register("PixelPerDot", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0, OnDataSeriesSourceChanged));
		/// <summary>
		/// Like PixelPerDot, a value of zero or less stops every rebuild.
		/// </summary>
		public static readonly DependencyProperty MinCodePointSizeProperty = DependencyProperty.Register("MinCodePointSize", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0, OnDataSeriesSourceChanged));
		public static readonly DependencyProperty LegendLabelWithoutIntermediateRingsProperty = DependencyProperty.Register("LegendLabelWithoutIntermediateRings", typeof(string), typeof(IdentChart), new PropertyMetadata(null, OnLegendLabelChanged));
		/// <summary>
		/// Its change handler copies both legend labels, so changing either one refreshes both
		/// series.
		/// </summary>
		public static readonly DependencyProperty LegendLabelWithIntermediateRingsPropertyProperty = DependencyProperty.Register("LegendLabelWithIntermediateRingsProperty", typeof(string), typeof(IdentChart), new PropertyMetadata(null, OnLegendLabelChanged));
		/// <summary>
		/// Sets the upper end of the right-hand row axis in SetAxisY2Range.
		/// </summary>
		public static readonly DependencyProperty MaxObjectiveCountProperty = DependencyProperty.Register("MaxObjectiveCount", typeof(int), typeof(IdentChart), new PropertyMetadata(0, OnDataSeriesSourceChanged));
		public static readonly DependencyProperty MinCodePointLabelProperty = DependencyProperty.Register("MinCodePointLabel", typeof(string), typeof(IdentChart), new PropertyMetadata(null));
		/// <summary>
		/// This property and the four range limits below have no change callback. New values show
		/// up only on the next rebuild started by another property.
		/// </summary>
		public static readonly DependencyProperty IntermediateRingSizeProperty = DependencyProperty.Register("IntermediateRingSize", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0));
		public static readonly DependencyProperty MinReadDistanceProperty = DependencyProperty.Register("MinReadDistance", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0));
		public static readonly DependencyProperty MinFieldOfViewProperty = DependencyProperty.Register("MinFieldOfView", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0));
		public static readonly DependencyProperty MaxFieldOfViewProperty = DependencyProperty.Register("MaxFieldOfView", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0));
		public static readonly DependencyProperty MaxReadDistanceProperty = DependencyProperty.Register("MaxReadDistance", typeof(double), typeof(IdentChart), new PropertyMetadata(0.0));
		/// <summary>
		/// Updated on every property change and two-way by default. OnSelectedDataPointChanged
		/// snaps the markers onto the selected objective's line.
		/// </summary>
		public static readonly DependencyProperty SelectedDataPointProperty = DependencyProperty.Register("SelectedDataPoint", typeof(DataPoint), typeof(IdentChart), new FrameworkPropertyMetadata(null, OnSelectedDataPointChanged) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
		public static readonly DependencyProperty PixelPerDotLabelProperty = DependencyProperty.Register("PixelPerDotLabel", typeof(string), typeof(IdentChart), new PropertyMetadata(null));
		public static readonly DependencyProperty ReadDistanceLabelProperty = DependencyProperty.Register("ReadDistanceLabel", typeof(string), typeof(IdentChart), new PropertyMetadata(null));
		public static readonly DependencyProperty FieldOfViewLabelProperty = DependencyProperty.Register("FieldOfViewLabel", typeof(string), typeof(IdentChart), new PropertyMetadata(null));
		public static readonly DependencyProperty HideMarkersProperty = DependencyProperty.Register("HideMarkers", typeof(bool), typeof(IdentChart), new PropertyMetadata(false));

		/// <summary>
		/// InitializeComponent has to run first, because DefineAxes and InitializeSeries use Chart,
		/// which the markup creates.
		/// </summary>
		public IdentChart()
		{
			InitializeComponent();

			DefineAxes();
			InitializeSeries();
		}

		public object AxisXTitle
		{
			get { return GetValue(AxisXTitleProperty); }
			set { SetValue(AxisXTitleProperty, value); }
		}

		public object AxisY1Title
		{
			get { return GetValue(AxisY1TitleProperty); }
			set { SetValue(AxisY1TitleProperty, value); }
		}

		public object AxisY2Title
		{
			get { return GetValue(AxisY2TitleProperty); }
			set { SetValue(AxisY2TitleProperty, value); }
		}

		public string FieldOfViewLabel
		{
			get { return (string)GetValue(FieldOfViewLabelProperty); }
			set { SetValue(FieldOfViewLabelProperty, value); }
		}

		public bool HideMarkers
		{
			get { return (bool)GetValue(HideMarkersProperty); }
			set { SetValue(HideMarkersProperty, value); }
		}

		public double IntermediateRingSize
		{
			get { return (double)GetValue(IntermediateRingSizeProperty); }
			set { SetValue(IntermediateRingSizeProperty, value); }
		}

		public string LegendLabelWithIntermediateRingsProperty
		{
			get { return (string)GetValue(LegendLabelWithIntermediateRingsPropertyProperty); }
			set { SetValue(LegendLabelWithIntermediateRingsPropertyProperty, value); }
		}

		public string LegendLabelWithoutIntermediateRings
		{
			get { return (string)GetValue(LegendLabelWithoutIntermediateRingsProperty); }
			set { SetValue(LegendLabelWithoutIntermediateRingsProperty, value); }
		}

		public double MaxFieldOfView
		{
			get { return (double)GetValue(MaxFieldOfViewProperty); }
			set { SetValue(MaxFieldOfViewProperty, value); }
		}

		public int MaxObjectiveCount
		{
			get { return (int)GetValue(MaxObjectiveCountProperty); }
			set { SetValue(MaxObjectiveCountProperty, value); }
		}

		public double MaxReadDistance
		{
			get { return (double)GetValue(MaxReadDistanceProperty); }
			set { SetValue(MaxReadDistanceProperty, value); }
		}

		public string MinCodePointLabel
		{
			get { return (string)GetValue(MinCodePointLabelProperty); }
			set { SetValue(MinCodePointLabelProperty, value); }
		}

		public double MinCodePointSize
		{
			get { return (double)GetValue(MinCodePointSizeProperty); }
			set { SetValue(MinCodePointSizeProperty, value); }
		}

		public double MinFieldOfView
		{
			get { return (double)GetValue(MinFieldOfViewProperty); }
			set { SetValue(MinFieldOfViewProperty, value); }
		}

		public double MinReadDistance
		{
			get { return (double)GetValue(MinReadDistanceProperty); }
			set { SetValue(MinReadDistanceProperty, value); }
		}

		public IEnumerable<ObjectiveData> Objectives
		{
			get { return (IEnumerable<ObjectiveData>)GetValue(ObjectivesProperty); }
			set { SetValue(ObjectivesProperty, value); }
		}

		public double PixelPerDot
		{
			get { return (double)GetValue(PixelPerDotProperty); }
			set { SetValue(PixelPerDotProperty, value); }
		}

		public string PixelPerDotLabel
		{
			get { return (string)GetValue(PixelPerDotLabelProperty); }
			set { SetValue(PixelPerDotLabelProperty, value); }
		}

		public string ReadDistanceLabel
		{
			get { return (string)GetValue(ReadDistanceLabelProperty); }
			set { SetValue(ReadDistanceLabelProperty, value); }
		}

		public ReaderData Reader
		{
			get { return (ReaderData)GetValue(ReaderProperty); }
			set { SetValue(ReaderProperty, value); }
		}

		public DataPoint SelectedDataPoint
		{
			get { return (DataPoint)GetValue(SelectedDataPointProperty); }
			set { SetValue(SelectedDataPointProperty, value); }
		}

		public ObjectiveData SelectedObjective
		{
			get { return (ObjectiveData)GetValue(SelectedObjectiveProperty); }
			set { SetValue(SelectedObjectiveProperty, value); }
		}

		/// <summary>
		/// Adds one function line per objective. The function takes a field of view and returns the
		/// reading distance for that objective's focal length and the reader's sensor size. Min and
		/// Max limit the field-of-view values the line is drawn over. Reader is read when the
		/// function is evaluated, not when the series is built.
		/// </summary>
		private void AddFieldOfViewSeries()
		{
			var dataSeriesCollection = Chart.Data.Children;
			foreach (var lensData in Objectives)
			{
				// Max is the smaller of the field of view at MaxReadDistance and MaxFieldOfView.
				// For example, MaxReadDistance 500, sensor 8 and focal length 16 give 250, so with
				// MaxFieldOfView 300 the line stops at 250.
				var series = new YFunctionSeries
				{
					Function = x => { return ReadingDistance(x, lensData.FocalLength, Reader.SensorSize); },
					// While max. and min. limits for the read distance cause a clamp to the
					// border, these changes do not have to be applied here (since it is a function)
					Max = Math.Min(FieldOfView(MaxReadDistance, lensData.FocalLength, Reader.SensorSize), MaxFieldOfView),
					Min = MinFieldOfView,
					ChartType = ChartType.LineSymbols,
					Label = lensData.FocalLength.ToString(System.Globalization.CultureInfo.InvariantCulture),
				};

				dataSeriesCollection.Add(series);
			}
		}

		/// <summary>
		/// Builds three parallel value lists, one entry per objective in enumeration order. The
		/// point index of each bar therefore matches the objective's position in Objectives.
		/// </summary>
		private void AddObjectivesSeries()
		{
			var offsetData = new List<double>();
			var dataWithIntermediateRings = new List<double>();
			var dataWithoutIntermediateRings = new List<double>();
			foreach (var objective in Objectives)
			{
				var offset = CalculateOffset(objective);
				var estimatedDistance = objective.MinDistance;
				var fieldOfViewForMinDistance = CodePointDimension(objective);

				// Example: offset 40, MinDistance 100 and CodePointDimension 300 give a ring
				// segment of 60 (100 − 40) and a code-point segment of 200 (300 − 100). The bar
				// row then ends at 300.
				var ringArea = Math.Min(estimatedDistance, fieldOfViewForMinDistance) - offset;
				var codePointArea = fieldOfViewForMinDistance - estimatedDistance;

				offsetData.Add(offset);
				if (Reader.UseIntermediateRings)
				{
					dataWithIntermediateRings.Add(ringArea);
					dataWithoutIntermediateRings.Add(codePointArea);
				}
				else
				{
					// Without rings the ring segment is zero and its length moves into the
					// code-point segment. With the example above that segment becomes 260, so the
					// row still ends at 300.
					dataWithIntermediateRings.Add(0);
					dataWithoutIntermediateRings.Add(codePointArea + ringArea);
				}
			}

			// The offset series is hidden (see InitializeSeries), so it only pushes the visible
			// segments away from zero. The three series are added in stacking order: offset, ring,
			// code point.
			_offsetSeries.ValuesSource = offsetData;
			Chart.Data.Children.Add(_offsetSeries);

			_withIntermediateRingsSeries.ValuesSource = dataWithIntermediateRings;
			// Hide ring area series when not using intermediate rings
			if (true == Reader.UseIntermediateRings)
			{
				_withIntermediateRingsSeries.Display = SeriesDisplay.SkipNaN;
				_withIntermediateRingsSeries.Visibility = Visibility.Visible;
			}
			else
			{
				_withIntermediateRingsSeries.Display = SeriesDisplay.HideLegend;
				_withIntermediateRingsSeries.Visibility = Visibility.Collapsed;
			}

			Chart.Data.Children.Add(_withIntermediateRingsSeries);

			_withoutIntermediateRingsSeries.ValuesSource = dataWithoutIntermediateRings;
			Chart.Data.Children.Add(_withoutIntermediateRingsSeries);
		}

		/// <summary>
		/// Applies the lens equation to the image width plus the ring size, subtracts the reader
		/// correction and floors the result at MinReadDistance. Example: width 50, ring 10, focal
		/// length 20 give 60·20/40 = 30. A correction of 2 makes it 28, and a MinReadDistance of 35
		/// raises it to 35.
		/// </summary>
		private double CalculateOffset(ObjectiveData lensData)
		{
			var fieldOfViewForReadingDistance = lensData.ImageWidthForMinDistance;
			return Math.Max((fieldOfViewForReadingDistance + IntermediateRingSize) * lensData.FocalLength / (fieldOfViewForReadingDistance + IntermediateRingSize - lensData.FocalLength) - Reader.Correction, MinReadDistance);
		}

		/// <summary>
		/// Min is checked first, so if min is greater than max the result is min.
		/// </summary>
		private double Clamp(double value, double min, double max)
		{
			if (value < min)
			{
				return min;
			}

			if (value > max)
			{
				return max;
			}

			return value;
		}

		/// <summary>
		/// Example: focal length 16, MinCodePointSize 0.5, PixelPerDot 4 and pixel size 0.005 give
		/// 16·0.5/0.02 = 400. A correction of 2 makes it 398. UpdateDataSeries makes sure
		/// PixelPerDot is positive; Reader.PixelSize is not checked.
		/// </summary>
		private double CodePointDimension(ObjectiveData lensData)
		{
			return lensData.FocalLength * MinCodePointSize / (PixelPerDot * Reader.PixelSize) - Reader.Correction;
		}

		/// <summary>
		/// Sets up a base-10 logarithmic X axis from 10 to 10000, a Y axis from 0 to 1000, and a
		/// named second Y axis for the bar rows. The second axis has transparent major grid lines
		/// so it adds no grid of its own.
		/// </summary>
		private void DefineAxes()
		{
			Chart.View.Axes.Clear();

			_axisX.AxisType = AxisType.X;
			_axisX.MajorGridStroke = Brushes.DarkGray;
			_axisX.MinorGridStroke = Brushes.LightGray;
			_axisX.LogBase = 10;
			_axisX.MajorUnit = 10;
			_axisX.MinorUnit = 1;
			_axisX.AnnoFormat = "n0";
			_axisX.Min = 10;
			_axisX.Max = 10000;
			Chart.View.AxisX = _axisX;

			_axisY1.AxisType = AxisType.Y;
			_axisY1.MajorGridStroke = Brushes.DarkGray;
			_axisY1.MinorGridStroke = Brushes.LightGray;
			_axisY1.Min = 0;
			_axisY1.Max = 1000;
			Chart.View.AxisY = _axisY1;

			_axisY2.AxisType = AxisType.Y;
			_axisY2.Name = StackedBarRowAxisName;
			_axisY2.MajorGridStroke = Brushes.Transparent;
			_axisY2.PlotAreaIndex = 1; // This will place the axis to the right instead of the left
			Chart.View.Axes.Add(_axisY2);
		}

		/// <summary>
		/// The inverse of ReadingDistance. A distance of 200 with sensor 8 and focal length 16
		/// gives a field of view of 100.
		/// </summary>
		private static double FieldOfView(double readingDistance, double focalLength, double sensorSize)
		{
			return readingDistance * sensorSize / focalLength;
		}

		/// <summary>
		/// Formats with no decimals, using the current culture.
		/// </summary>
		private string FormatMarkerPosition(double position)
		{
			return position.ToString("F0");
		}

		/// <summary>
		/// Clamps the distance to the read range and converts it to a field of view. It then clamps
		/// that to the field-of-view range and converts it back, so the result lies on the selected
		/// objective's line inside both ranges. Example: focal length 16, sensor 8, read range
		/// 50–500, field-of-view range 20–150. A distance of 400 gives 200, which is clamped to
		/// 150, and the result is (300, 150).
		/// </summary>
		private DataPoint GetDataPoint(double readDistance)
		{
			if (null == SelectedObjective || Reader == null)
			{
				// With no selection or reader, the result falls back to the lower corner of both
				// ranges.
				return new DataPoint(MinReadDistance, MinFieldOfView);
			}

			var rawFov = FieldOfView(Clamp(readDistance, MinReadDistance, MaxReadDistance), SelectedObjective.FocalLength, Reader.SensorSize);
			var clampedFov = Clamp(rawFov, MinFieldOfView, MaxFieldOfView);
			return new DataPoint
			(
				ReadingDistance(clampedFov, SelectedObjective.FocalLength, Reader.SensorSize),
				clampedFov
			);
		}

		/// <summary>
		/// Returns the position of the selected objective in Objectives, which is also the point
		/// index of its bars, or -1. The match uses ==.
		/// </summary>
		private int GetSelectedObjectiveIndex()
		{
			if (null == SelectedObjective || null == Objectives)
			{
				return -1;
			}

			return Objectives
				.Select((d, i) => new { d = d, i = i })
				.FirstOrDefault(p => p.d == SelectedObjective)?.i ?? -1;
		}

		/// <summary>
		/// Opposite of HighlightOnMouseLeave. Both change the element by the same amounts, so a
		/// leave undoes an enter; for example, opacity goes from 0.5 to 0.8 and back.
		/// </summary>
		private void HighlightOnMouseEnter(object sender, MouseEventArgs e)
		{
			var plotElement = (PlotElement)sender;
			plotElement.StrokeThickness += 1.0;
			plotElement.Opacity += 0.3;
		}

		private void HighlightOnMouseLeave(object sender, MouseEventArgs e)
		{
			var plotElement = (PlotElement)sender;
			plotElement.StrokeThickness -= 1.0;
			plotElement.Opacity -= 0.3;
		}

		/// <summary>
		/// Only the two visible segments take part in the legend and mouse interaction. The offset
		/// series is hidden and kept out of the legend.
		/// </summary>
		private void InitializeSeries()
		{
			_offsetSeries.ChartType = ChartType.Bar;
			_offsetSeries.AxisY = StackedBarRowAxisName;
			_offsetSeries.Display = SeriesDisplay.HideLegend;
			_offsetSeries.Visibility = Visibility.Hidden;

			_withIntermediateRingsSeries.ChartType = ChartType.Bar;
			_withIntermediateRingsSeries.AxisY = StackedBarRowAxisName;
			_withIntermediateRingsSeries.PlotElementLoaded += OnPlotElementLoaded;
			_withIntermediateRingsSeries.PlotElementUnloaded += OnPlotElementUnloaded;

			_withoutIntermediateRingsSeries.ChartType = ChartType.Bar;
			_withoutIntermediateRingsSeries.AxisY = StackedBarRowAxisName;
			_withoutIntermediateRingsSeries.PlotElementLoaded += OnPlotElementLoaded;
			_withoutIntermediateRingsSeries.PlotElementUnloaded += OnPlotElementUnloaded;
		}

		/// <summary>
		/// Copies all three titles whichever one changed, so the axes always match the current
		/// property values.
		/// </summary>
		private static void OnAxisTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (IdentChart)d;
			control._axisX.Title = d.GetValue(AxisXTitleProperty);
			control._axisY1.Title = d.GetValue(AxisY1TitleProperty);
			control._axisY2.Title = d.GetValue(AxisY2TitleProperty);
		}

		/// <summary>
		/// Shared by every property that affects the plotted data. Each change triggers a full
		/// rebuild.
		/// </summary>
		private static void OnDataSeriesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (IdentChart)d;
			control.UpdateDataSeries();
		}

		/// <summary>
		/// Uses both label properties whichever one changed.
		/// </summary>
		private static void OnLegendLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (IdentChart)d;
			control._withIntermediateRingsSeries.Label = control.LegendLabelWithIntermediateRingsProperty;
			control._withoutIntermediateRingsSeries.Label = control.LegendLabelWithoutIntermediateRings;
		}

		/// <summary>
		/// Subscribed only between mouse down and mouse up. It snaps the dragged marker onto the
		/// selected objective's line inside both ranges and moves the horizontal marker with it.
		/// </summary>
		private void OnMarkerMoved(object sender, EventArgs e)
		{
			// Clamp the marker position to the valid range
			var dataPoint = GetDataPoint(VerticalMarker.DataPoint.X);
			VerticalMarker.DataPoint = new Point(dataPoint.ReadingDistance, double.NaN);
			HorizontalMarker.DataPoint = new Point(double.NaN, dataPoint.FieldOfView);

			UpdateMarkerPositionLabels();
		}

		/// <summary>
		/// Clicks above MaxFieldOfView are ignored. Any other click starts follow-the-mouse mode,
		/// with MarkerPanel made hit-testable so it receives the mouse moves. The markers jump at
		/// once only when the click falls inside the read-distance range.
		/// </summary>
		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			var mousePosition = e.GetPosition(Chart);
			var dataPosition = Chart.View.PointToData(mousePosition);

			// Outside of the plot area
			if (dataPosition.Y > MaxFieldOfView)
			{
				return;
			}

			// Let the marker follow the mouse when inside the visible area
			VerticalMarker.Action = ChartPanelAction.MouseMove;
			VerticalMarker.DataPointChanged += OnMarkerMoved;
			MarkerPanel.IsHitTestVisible = true;

			if (dataPosition.X < MinReadDistance || dataPosition.X > MaxReadDistance)
			{
				return;
			}

			// Jump to the new position only when the click is inside the min/max area
			var dataPoint = GetDataPoint(dataPosition.X);
			VerticalMarker.DataPoint = new Point(dataPoint.ReadingDistance, double.NaN);
			HorizontalMarker.DataPoint = new Point(double.NaN, dataPoint.FieldOfView);
		}

		/// <summary>
		/// Only acts if OnMouseDown started follow mode. It returns the marker to drag mode and
		/// unsubscribes the move handler. Unless a marker coordinate is NaN, it commits the snapped
		/// point, which in turn runs OnSelectedDataPointChanged.
		/// </summary>
		private void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (VerticalMarker.Action != ChartPanelAction.MouseMove)
			{
				return;
			}

			VerticalMarker.Action = ChartPanelAction.LeftMouseButtonDrag;
			VerticalMarker.DataPointChanged -= OnMarkerMoved;
			MarkerPanel.IsHitTestVisible = false;
			if (true == Double.IsNaN(VerticalMarker.DataPoint.X) || true == Double.IsNaN(HorizontalMarker.DataPoint.Y))
			{
				return;
			}

			SelectedDataPoint = GetDataPoint(VerticalMarker.DataPoint.X);
		}

		/// <summary>
		/// The selected objective's bar is fully opaque and the others are at 0.5; with no
		/// selection every bar is opaque. Each handler is removed before it is added, so an element
		/// loaded more than once still has only one subscription.
		/// </summary>
		private void OnPlotElementLoaded(object sender, EventArgs e)
		{
			// Highlight the element that corresponds to the selected objective
			var plotElement = (PlotElement)sender;
			var selectedIndex = GetSelectedObjectiveIndex();
			if (selectedIndex == -1)
			{
				plotElement.Opacity = 1.0;
			}
			else
			{
				var pointIndex = plotElement.DataPoint.PointIndex;
				plotElement.Opacity = (pointIndex == selectedIndex) ? 1.0 : 0.5;
			}

			plotElement.MouseLeftButtonUp -= SelectObjective;
			plotElement.MouseLeftButtonUp += SelectObjective;
			plotElement.MouseEnter -= HighlightOnMouseEnter;
			plotElement.MouseEnter += HighlightOnMouseEnter;
			plotElement.MouseLeave -= HighlightOnMouseLeave;
			plotElement.MouseLeave += HighlightOnMouseLeave;
		}

		/// <summary>
		/// Detaches the handlers that OnPlotElementLoaded attached.
		/// </summary>
		private void OnPlotElementUnloaded(object sender, EventArgs e)
		{
			var plotElement = (PlotElement)sender;
			plotElement.MouseLeftButtonUp -= SelectObjective;
			plotElement.MouseEnter -= HighlightOnMouseEnter;
			plotElement.MouseLeave -= HighlightOnMouseLeave;
		}

		/// <summary>
		/// A null value leaves the markers where they are. Any other value is snapped before the
		/// markers and labels are updated.
		/// </summary>
		private static void OnSelectedDataPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (IdentChart)d;
			if (control.SelectedDataPoint == null)
			{
				return;
			}

			// Marker should not be in a gap when clicking in a gap in the chart.
			var dataPoint = control.GetDataPoint(control.SelectedDataPoint.ReadingDistance);

			control.VerticalMarker.DataPoint = new Point(dataPoint.ReadingDistance, double.NaN);
			control.HorizontalMarker.DataPoint = new Point(double.NaN, dataPoint.FieldOfView);
			control.UpdateMarkerPositionLabels();
		}

		/// <summary>
		/// Inverse of FieldOfView: a field of view of 100 with focal length 16 and sensor 8 gives a
		/// distance of 200.
		/// </summary>
		private static double ReadingDistance(double fieldOfView, double focalLength, double sensorSize)
		{
			return fieldOfView * focalLength / sensorSize;
		}

		/// <summary>
		/// Maps the bar's point index back to an objective through the enumeration order. An index
		/// past the end gives null, which clears the selection. Either way the new value triggers a
		/// rebuild.
		/// </summary>
		private void SelectObjective(object sender, MouseButtonEventArgs e)
		{
			var plotElement = (PlotElement)sender;
			var pointIndex = plotElement.DataPoint.PointIndex;
			var objective = Objectives.Skip(pointIndex).FirstOrDefault();
			SelectedObjective = objective;
		}

		/// <summary>
		/// Example: with MaxObjectiveCount 4 the axis runs from -1.5 to 3.5. Rows 0 to 3 sit on
		/// whole numbers with half a unit of space above the last row. Each row is labelled with
		/// its objective's focal length by pairing the focal length (label) with the index (value).
		/// </summary>
		private void SetAxisY2Range()
		{
			// Shift axis so that the bars become centered
			_axisY2.Min = -1.5;
			_axisY2.Max = MaxObjectiveCount - 0.5;

			_axisY2.ItemsSource = Objectives.Select((objective, index) => new KeyValuePair<double, double>(objective.FocalLength, index));
			_axisY2.ItemsValueBinding = new Binding("Value");
			_axisY2.ItemsLabelBinding = new Binding("Key");
		}

		/// <summary>
		/// Does nothing until objectives, reader and positive PixelPerDot and MinCodePointSize are
		/// all set. Clearing first matters because the bar series objects are reused and would
		/// otherwise be added twice.
		/// </summary>
		private void UpdateDataSeries()
		{
			if (null == Objectives || Reader == null || PixelPerDot <= 0 || MinCodePointSize <= 0)
			{
				return;
			}

			// Remove all items before updating
			Chart.Data.Children.Clear();

			AddObjectivesSeries();
			AddFieldOfViewSeries();
			// Runs after the series are added, so the row labels come from the same Objectives
			// enumeration as the bars.
			SetAxisY2Range();

			// With no selected point, the markers start at MinReadDistance, snapped onto the
			// selected objective's line.
			var readDistance = null == SelectedDataPoint ? MinReadDistance : SelectedDataPoint.ReadingDistance;
			var dataPoint = GetDataPoint(readDistance);
			VerticalMarker.DataPoint = new Point(dataPoint.ReadingDistance, double.NaN);
			HorizontalMarker.DataPoint = new Point(double.NaN, dataPoint.FieldOfView);

			UpdateMarkerPositionLabels();
		}

		/// <summary>
		/// Shows the current marker coordinates, rounded to whole numbers.
		/// </summary>
		private void UpdateMarkerPositionLabels()
		{
			ReadDistanceTextBlock.Text = FormatMarkerPosition(VerticalMarker.DataPoint.X);
			FieldOfViewTextBlock.Text = FormatMarkerPosition(HorizontalMarker.DataPoint.Y);
		}
	}
}
