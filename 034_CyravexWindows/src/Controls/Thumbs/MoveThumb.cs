/*
 * Turns a WPF Thumb into a drag handle that reports where the dragged element should go rather
 * than moving anything itself. OnDragStarted records a start point, and OnDragDelta ignores
 * movement until CanDragElement sees the pointer leave a small box around that point. After that,
 * each delta updates XPosition and YPosition, clamped from below by MinXPosition and MinYPosition,
 * and records the raw change in DeltaX and DeltaY. When a canvas parent is found, it also sets
 * IsOutOfCanvas. OnDragCompleted runs DragCompletedCommand only if the threshold was crossed
 * during the drag, so a plain click never triggers it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.Thumbs
{
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// Cache for the Canvas property; it stays null until a lookup finds a parent canvas.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Null means no start point is recorded yet. OnDragStarted fills it only while it is null,
        /// and OnDragCompleted clears it after a drag that crossed the threshold and has a command
        /// set.
        /// </summary>
        private double? _startDragXPoint;
        private double? _startDragYPoint;
        /// <summary>
        /// Half-width, in pixels, of the box around the start point that the pointer must leave
        /// before a drag counts.
        /// </summary>
        private const double Tolerance = 5;
        /// <summary>
        /// Running sum of the changes seen since the start point was taken; CanDragElement compares
        /// it with the start point.
        /// </summary>
        private double _currentReferenceXPoint;
        private double _currentReferenceYPoint;
        /// <summary>
        /// SizeAll is shown while idle and restored on mouse up, since a drag may switch to
        /// DragDeltaCursor.
        /// </summary>
        private readonly Cursor _defaultCursor = Cursors.SizeAll;
        /// <summary>
        /// Set by OnDragDelta once the threshold is crossed, and read and cleared by
        /// OnDragCompleted.
        /// </summary>
        private bool _isDragged;

        public MoveThumb()
        {
            Cursor = _defaultCursor;

            DragStarted += OnDragStarted;
            DragDelta += OnDragDelta;
            DragCompleted += OnDragCompleted;
        }

        /// <summary>
        /// HorizontalOffset and VerticalOffset are the press point within the thumb, and they also
        /// seed the running reference used by CanDragElement.
        /// </summary>
        void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // just use the first reference to set the start points once
            if (!_startDragXPoint.HasValue)
            {
                _startDragXPoint = e.HorizontalOffset;
                _currentReferenceXPoint = _startDragXPoint.Value;
            }
            if (!_startDragYPoint.HasValue)
            {
                _startDragYPoint = e.VerticalOffset;
                _currentReferenceYPoint = _startDragYPoint.Value;
            }
        }

        /// <summary>
        /// Identifies the <see cref="DragCompletedCommand"/> dependency property.
        /// </summary>
        public static DependencyProperty DragCompletedCommandProperty =
          DependencyProperty.Register("DragCompletedCommand", typeof(ICommand), typeof(MoveThumb), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the drag completed command.
        /// </summary>
        public ICommand DragCompletedCommand
        {
            get { return (ICommand)GetValue(DragCompletedCommandProperty); }
            set { SetValue(DragCompletedCommandProperty, value); }
        }

        /// <summary>
        /// Does nothing for a click that never left the tolerance box, because _isDragged stays
        /// false in that case.
        /// </summary>
        void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (!_isDragged)
                return;
            _isDragged = false;

            // Reads the property directly instead of through the wrapper; with no command bound,
            // the method returns before clearing the start points.
            var command = (ICommand)GetValue(DragCompletedCommandProperty);
            if (command == null)
                return;

            // The command always receives an empty object array, never null.
            var parameter = new object[] { };
            if (command.CanExecute(parameter))
                command.Execute(parameter);

            // recalculating positions after drag is completed
            _startDragXPoint = null;
            _startDragYPoint = null;
        }

        /// <summary>
        /// CanMoveHorizontal and CanMoveVertical both default to true and gate whether OnDragDelta
        /// touches that axis at all.
        /// </summary>
        public static readonly DependencyProperty CanMoveHorizontalProperty =
            DependencyProperty.Register("CanMoveHorizontal", typeof(bool), typeof(MoveThumb),
                                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty CanMoveVerticalProperty =
            DependencyProperty.Register("CanMoveVertical", typeof(bool), typeof(MoveThumb),
                                        new UIPropertyMetadata(true));

        /// <summary>
        /// When true (the default), OnDragDelta seeds missing positions from the canvas and updates
        /// the cursor and IsOutOfCanvas; when false, only the already-set positions are shifted.
        /// </summary>
        public static readonly DependencyProperty UseCanvasPositionProperty =
            DependencyProperty.Register("UseCanvasPosition", typeof(bool), typeof(MoveThumb),
                                        new UIPropertyMetadata(true));

        /// <summary>
        /// DeltaX and DeltaY hold the raw change from the latest accepted delta, even when the
        /// matching position was clamped to its minimum.
        /// </summary>
        public static readonly DependencyProperty DeltaXProperty =
            DependencyProperty.Register("DeltaX", typeof(double), typeof(MoveThumb),
                                        new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty DeltaYProperty =
            DependencyProperty.Register("DeltaY", typeof(double), typeof(MoveThumb),
                                        new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty DragDeltaCursorProperty =
            DependencyProperty.Register("DragDeltaCursor", typeof(Cursor), typeof(MoveThumb),
                                        new UIPropertyMetadata(Cursors.SizeAll));

        /// <summary>
        /// Output only, written by SetIsOutOfCanvas during canvas-mode drags.
        /// </summary>
        public static readonly DependencyProperty IsOutOfCanvasProperty =
            DependencyProperty.Register("IsOutOfCanvas", typeof(bool), typeof(MoveThumb),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Lower bounds for XPosition and YPosition; null means unbounded, and there is no upper
        /// bound.
        /// </summary>
        public static readonly DependencyProperty MinXPositionProperty =
            DependencyProperty.Register("MinXPosition", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty MinYPositionProperty =
            DependencyProperty.Register("MinYPosition", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Optional size used in place of ActualHeight and ActualWidth when testing for overflow.
        /// </summary>
        public static readonly DependencyProperty OutOfCanvasHeightProperty =
            DependencyProperty.Register("OutOfCanvasHeight", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty OutOfCanvasWidthProperty =
            DependencyProperty.Register("OutOfCanvasWidth", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Null until seeded; in canvas mode the first accepted delta fills it from Canvas.Left or
        /// the translated location.
        /// </summary>
        public static readonly DependencyProperty XPositionProperty =
            DependencyProperty.Register("XPosition", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty YPositionProperty =
            DependencyProperty.Register("YPosition", typeof(double?), typeof(MoveThumb),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the can move horizontal.
        /// </summary>
        /// <value>The can move horizontal.</value>
        public bool CanMoveHorizontal
        {
            get { return (bool)GetValue(CanMoveHorizontalProperty); }
            set { SetValue(CanMoveHorizontalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the can move vertical.
        /// </summary>
        /// <value>The can move vertical.</value>
        public bool CanMoveVertical
        {
            get { return (bool)GetValue(CanMoveVerticalProperty); }
            set { SetValue(CanMoveVerticalProperty, value); }
        }

        public Canvas Canvas
        {
            // If no parent canvas is found, the null result is not cached, so the search runs
            // again on the next access.
            get { return _canvas ?? (_canvas = DependencyObjectHelper.TryFindParent<Canvas>(this)); }
        }

        /// <summary>
        /// Gets or sets the X change from drag.
        /// </summary>
        /// <value>The X change from drag.</value>
        public double DeltaX
        {
            get { return (double)GetValue(DeltaXProperty); }
            set { SetValue(DeltaXProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y change from drag.
        /// </summary>
        /// <value>The Y change from drag.</value>
        public double DeltaY
        {
            get { return (double)GetValue(DeltaYProperty); }
            set { SetValue(DeltaYProperty, value); }
        }

        /// <summary>
        /// Gets or sets the drag delta cursor.
        /// </summary>
        /// <value>The drag delta cursor.</value>
        public Cursor DragDeltaCursor
        {
            get { return (Cursor)GetValue(DragDeltaCursorProperty); }
            set { SetValue(DragDeltaCursorProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is out of canvas.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is out of canvas; otherwise, <c>false</c>.
        /// </value>
        public bool IsOutOfCanvas
        {
            get { return (bool)GetValue(IsOutOfCanvasProperty); }
            set { SetValue(IsOutOfCanvasProperty, value); }
        }

        /// <summary>
        /// Gets or sets the min x position.
        /// </summary>
        /// <value>The min x position.</value>
        public double? MinXPosition
        {
            get { return (double?)GetValue(MinXPositionProperty); }
            set { SetValue(MinXPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the min y position.
        /// </summary>
        /// <value>The min y position.</value>
        public double? MinYPosition
        {
            get { return (double?)GetValue(MinYPositionProperty); }
            set { SetValue(MinYPositionProperty, value); }
        }

        /// <summary>
        /// Accumulates the change into the reference point and returns true once it lies more than
        /// Tolerance from the start on either axis. With a start X of 10, a reference of 16 exceeds
        /// 15 and passes, while 14 does not. Comparisons against a null start point are false, so
        /// the method then returns false.
        /// </summary>
        private bool CanDragElement(DragDeltaEventArgs dragDeltaEventArgs)
        {
            _currentReferenceXPoint += dragDeltaEventArgs.HorizontalChange;
            _currentReferenceYPoint += dragDeltaEventArgs.VerticalChange;
            if (_currentReferenceXPoint < _startDragXPoint - Tolerance || _currentReferenceXPoint > _startDragXPoint + Tolerance)
                return true;

            if (_currentReferenceYPoint < _startDragYPoint - Tolerance || _currentReferenceYPoint > _startDragYPoint + Tolerance)
                return true;

            return false;
        }

        /// <summary>
        /// The base handler runs first; Handled is then cleared so the preview press keeps routing
        /// to later handlers instead of being stopped here.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            e.Handled = false;
        }

        /// <summary>
        /// Restores the idle cursor before base handling, undoing any DragDeltaCursor set during
        /// the drag.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            Cursor = _defaultCursor;
            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// Gets or sets the out of canvas height.
        /// </summary>
        /// <value>The out of canvas height.</value>
        public double? OutOfCanvasHeight
        {
            get { return (double?)GetValue(OutOfCanvasHeightProperty); }
            set { SetValue(OutOfCanvasHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the out of canvas width.
        /// </summary>
        /// <value>The out of canvas width.</value>
        public double? OutOfCanvasWidth
        {
            get { return (double?)GetValue(OutOfCanvasWidthProperty); }
            set { SetValue(OutOfCanvasWidthProperty, value); }
        }

        /// <summary>
        /// Only the right and bottom edges are tested; a negative position is not counted as out.
        /// For example, an XPosition of 90 with a width of 20 on a canvas 100 wide gives 110 &gt;
        /// 100, so the element is out.
        /// </summary>
        private void SetIsOutOfCanvas()
        {
            var height = OutOfCanvasHeight.HasValue ? OutOfCanvasHeight.Value : ActualHeight;
            var width = OutOfCanvasWidth.HasValue ? OutOfCanvasWidth.Value : ActualWidth;

            // A null position never counts as out on that axis.
            var isOutHorizontally = XPosition.HasValue && (XPosition.Value + width) > Canvas.ActualWidth;
            var isOutVertically = YPosition.HasValue && (YPosition.Value + height) > Canvas.ActualHeight;

            IsOutOfCanvas = isOutHorizontally || isOutVertically;
        }

        /// <summary>
        /// Clamps from below. With MinXPosition 0, XPosition 3 and a change of -5, the sum -2 is
        /// below 0, so XPosition becomes 0. A null XPosition makes the sum null, the comparison
        /// false, and XPosition stays null.
        /// </summary>
        private void SetXPosition(double horizontalChange)
        {
            if (MinXPosition != null && (MinXPosition.Value > XPosition + horizontalChange))
            {
                XPosition = MinXPosition.Value;
                return;
            }

            XPosition = XPosition + horizontalChange;
        }

        /// <summary>
        /// Same lower clamp as SetXPosition, applied to YPosition and MinYPosition.
        /// </summary>
        private void SetYPosition(double verticalChange)
        {
            if (MinYPosition != null && (MinYPosition.Value > YPosition + verticalChange))
            {
                YPosition = MinYPosition;
                return;
            }

            YPosition = YPosition + verticalChange;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use canvas position].
        /// </summary>
        /// <value><c>true</c> if [use canvas position]; otherwise, <c>false</c>.</value>
        public bool UseCanvasPosition
        {
            get { return (bool)GetValue(UseCanvasPositionProperty); }
            set { SetValue(UseCanvasPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the X position.
        /// </summary>
        /// <value>The X position.</value>
        public double? XPosition
        {
            get { return (double?)GetValue(XPositionProperty); }
            set { SetValue(XPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y position.
        /// </summary>
        /// <value>The Y position.</value>
        public double? YPosition
        {
            get { return (double?)GetValue(YPositionProperty); }
            set { SetValue(YPositionProperty, value); }
        }

        /// <summary>
        /// Moves nothing itself and never writes Canvas.Left; the results are published only
        /// through XPosition, YPosition, DeltaX, DeltaY and IsOutOfCanvas.
        /// </summary>
        void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Deltas inside the tolerance box are dropped entirely, so the positions and
            // _isDragged stay unchanged.
            if (!CanDragElement(e))
                return;

            _isDragged = true;
            if (UseCanvasPosition)
            {
                Cursor = DragDeltaCursor;
                double x = Canvas.GetLeft(this);
                double y = Canvas.GetTop(this);

                // Canvas.GetLeft and Canvas.GetTop return NaN when unset; the thumb's origin
                // translated into the parent canvas is then used instead.
                if (double.IsNaN(x) || double.IsNaN(y))
                {
                    var relativeLocation = this.TranslatePoint(new Point(0, 0), Canvas);
                    x = relativeLocation.X;
                    y = relativeLocation.Y;
                }

                if (CanMoveHorizontal)
                {
                    // Seeding happens only once, so later deltas build on the stored value instead
                    // of rereading the canvas.
                    if (!XPosition.HasValue)
                        XPosition = x;
                    SetXPosition(e.HorizontalChange);
                    DeltaX = e.HorizontalChange;
                }

                if (CanMoveVertical)
                {
                    if (!YPosition.HasValue)
                        YPosition = y;
                    SetYPosition(e.VerticalChange);
                    DeltaY = e.VerticalChange;
                }

                // SetIsOutOfCanvas reads the canvas size, so it runs only when a parent canvas was
                // found.
                if (Canvas != null)
                {
                    SetIsOutOfCanvas();
                }
            }
            else
            {
                // No seeding here, so XPosition and YPosition must already hold values; otherwise
                // they stay null while DeltaX and DeltaY still update.
                if (CanMoveHorizontal)
                {
                    SetXPosition(e.HorizontalChange);
                    DeltaX = e.HorizontalChange;
                }

                if (CanMoveVertical)
                {
                    SetYPosition(e.VerticalChange);
                    DeltaY = e.VerticalChange;
                }
            }
        }
    }
}
