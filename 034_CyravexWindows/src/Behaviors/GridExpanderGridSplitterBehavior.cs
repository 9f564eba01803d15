/*
 * Lets an Expander that sits in a Grid row or column drive that row's or column's size, and lets a
 * GridSplitter resize drive the expander in turn. Setting ParentGrid hooks Loaded; on load, if a
 * column or row index is given, the indexes are checked and Expanded, Collapsed, SizeChanged and
 * Unloaded are hooked. Collapsing stores the current actual length in a private attached property
 * and sets the length to Auto, and expanding restores it. A size change past the header threshold
 * flips IsExpanded, and a static flag makes the size change caused by that flip skip its own
 * handling.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Cyravex.Windows.Behaviors
{
    public class GridExpanderGridSplitterBehavior
    {
        /// <summary>
        /// Added to the toggle button's height to give the threshold used by the expand and size
        /// checks; the default is 5.
        /// </summary>
        public static readonly DependencyProperty HeaderToleranceHeightProperty =
            DependencyProperty.RegisterAttached("HeaderToleranceHeight", typeof(double),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(5.0));

        /// <summary>
        /// -1 means the expander does not control a column; values below -1 are rejected by
        /// CheckGridIndexs.
        /// </summary>
        public static readonly DependencyProperty GridColumnIndexProperty =
            DependencyProperty.RegisterAttached("GridColumnIndex", typeof(int),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(-1));

        public static readonly DependencyProperty GridRowIndexProperty =
            DependencyProperty.RegisterAttached("GridRowIndex", typeof(int),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(-1));

        public static readonly DependencyProperty ParentGridProperty =
            DependencyProperty.RegisterAttached("ParentGrid", typeof(Grid),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(OnParentGridPropertyChanged));

        /// <summary>
        /// The width and height remembered on collapse are kept on each expander.
        /// </summary>
        private static readonly DependencyProperty PreviousExpandHeightProperty =
            DependencyProperty.RegisterAttached("PreviousExpandHeight", typeof(double),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(0.0));

        private static readonly DependencyProperty PreviousExpandWidthProperty =
            DependencyProperty.RegisterAttached("PreviousExpandWidth", typeof(double),
                typeof(GridExpanderGridSplitterBehavior), new PropertyMetadata(0.0));

        /// <summary>
        /// Used on expand when the remembered length is at or below the header threshold, which
        /// includes the 0.0 default of an expander that was never collapsed.
        /// </summary>
        private const double DefaultExpandedLenght = 100.0;
        /// <summary>
        /// This field is static, so every expander using this behavior shares the same re-entry
        /// flag.
        /// </summary>
        private static bool _expanderChangedBySizeChangedEvent;

        public static double GetHeaderToleranceHeight(DependencyObject obj)
        {
            return (double) obj.GetValue(HeaderToleranceHeightProperty);
        }

        public static int GetGridColumnIndex(DependencyObject obj)
        {
            return (int) obj.GetValue(GridColumnIndexProperty);
        }

        public static int GetGridRowIndex(DependencyObject obj)
        {
            return (int) obj.GetValue(GridRowIndexProperty);
        }

        public static Grid GetParentGrid(DependencyObject obj)
        {
            return (Grid) obj.GetValue(ParentGridProperty);
        }

        public static void SetHeaderToleranceHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeaderToleranceHeightProperty, value);
        }

        public static void SetGridColumnIndex(DependencyObject obj, int value)
        {
            obj.SetValue(GridColumnIndexProperty, value);
        }

        public static void SetGridRowIndex(DependencyObject obj, int value)
        {
            obj.SetValue(GridRowIndexProperty, value);
        }

        public static void SetParentGrid(DependencyObject obj, Grid value)
        {
            obj.SetValue(ParentGridProperty, value);
        }


        private static void OnParentGridPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // The property must be set on an Expander; on any other element this cast throws.
            var expander = (Expander) dependencyObject;
            if (expander == null)
                return;

            // Only the transitions from null and to null change the subscription, so replacing one
            // grid with another keeps a single Loaded handler.
            if (args.NewValue != null && args.OldValue == null)
                expander.Loaded += OnExpanderLoaded;
            else if (args.NewValue == null && args.OldValue != null)
                expander.Loaded -= OnExpanderLoaded;
        }

        private static void OnExpanderLoaded(object sender, RoutedEventArgs e)
        {
            RegistEvents((Expander) sender);
        }

        private static void OnCollapsed(object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;
            if (expander == null)
                return;

            var grid = GetParentGrid(expander);
            if (grid == null)
                throw new Exception("grid is null.");

            CheckGridIndexs(expander, grid);

            if (-1 != GetGridColumnIndex(expander))
            {
                // The actual width is read before the column becomes Auto, so the remembered value
                // is the size the column had while expanded.
                expander.SetValue(PreviousExpandWidthProperty, grid.ColumnDefinitions[GetGridColumnIndex(expander)].ActualWidth);
                // Auto lets the column shrink to what the collapsed expander needs.
                grid.ColumnDefinitions[GetGridColumnIndex(expander)].Width = GridLength.Auto;
            }

            if (-1 != GetGridRowIndex(expander))
            {
                expander.SetValue(PreviousExpandHeightProperty, grid.RowDefinitions[GetGridRowIndex(expander)].ActualHeight);
                grid.RowDefinitions[GetGridRowIndex(expander)].Height = GridLength.Auto;
            }
        }

        private static void OnExpanded(object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;
            if (expander == null)
                return;

            var grid = GetParentGrid(expander);
            if (grid == null)
                throw new Exception("grid is null.");

            CheckGridIndexs(expander, grid);

            if (-1 != GetGridColumnIndex(expander))
            {
                var previousExpandWidth = (double) expander.GetValue(PreviousExpandWidthProperty);
                // GridLength(double) gives a pixel length, so a star-sized column comes back as a
                // fixed pixel width. With a 20-pixel toggle and the default tolerance (threshold
                // 25), a remembered 18 gives 100 and a remembered 240 gives 240.
                grid.ColumnDefinitions[GetGridColumnIndex(expander)].Width =
                    new GridLength(previousExpandWidth <= GetExpanderHeaderHeight(expander)
                        ? DefaultExpandedLenght
                        : previousExpandWidth);
            }

            if (-1 != GetGridRowIndex(expander))
            {
                var previousExpandHeight = (double) expander.GetValue(PreviousExpandHeightProperty);
                grid.RowDefinitions[GetGridRowIndex(expander)].Height =
                    new GridLength(previousExpandHeight <= GetExpanderHeaderHeight(expander)
                        ? DefaultExpandedLenght
                        : previousExpandHeight);
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var expander = sender as Expander;
            if (expander == null)
                return;

            // Changing IsExpanded below runs OnCollapsed or OnExpanded, which resize the grid; the
            // set flag makes the next SizeChanged, on any expander using this behavior, clear it
            // and return.
            if (_expanderChangedBySizeChangedEvent)
            {
                _expanderChangedBySizeChangedEvent = false;
                return;
            }

            // Dragging a splitter narrower than the header collapses the expander and wider
            // expands it; width is compared with the header height, which suits a header laid out
            // across the column. The flag is set only when IsExpanded is changed here.
            if (expander.ActualWidth < GetExpanderHeaderHeight(expander) && expander.IsExpanded)
            {
                // With a threshold of 25, an expanded expander 24 wide collapses, a collapsed one
                // 26 wide expands, and a width of exactly 25 changes nothing.
                _expanderChangedBySizeChangedEvent = true;
                expander.IsExpanded = false;
            }
            else if (expander.ActualWidth > GetExpanderHeaderHeight(expander) && !expander.IsExpanded)
            {
                _expanderChangedBySizeChangedEvent = true;
                expander.IsExpanded = true;
            }
        }


        private static void CheckGridIndexs(Expander expander, Grid grid)
        {
            // -1 is the only allowed negative value; anything lower throws before the counts are
            // checked.
            if (-1 > GetGridColumnIndex(expander) ||
                -1 > GetGridRowIndex(expander))
                throw new IndexOutOfRangeException("grid column or row index is small than default value");

            // An index equal to or past the number of column definitions throws; the row check
            // below does the same against RowDefinitions.
            if (-1 != GetGridColumnIndex(expander) &&
                GetGridColumnIndex(expander) >=
                grid.ColumnDefinitions.Count)
                throw new IndexOutOfRangeException(
                    "grid column index is bigger than count of column definitions.");
            if (-1 != GetGridRowIndex(expander) &&
                GetGridRowIndex(expander) >=
                grid.RowDefinitions.Count)
                throw new IndexOutOfRangeException(
                    "grid column index is bigger than count of column definitions.");
        }

        private static double GetExpanderHeaderHeight(Expander expander)
        {
            // Relies on the Expander template: the first visual child of its first visual child
            // must be a Panel holding a ToggleButton. This works only once the template has been
            // applied.
            var panel = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(expander, 0), 0) as Panel;

            if (panel == null)
                throw new Exception("no panel was found as child from expander.");

            var toggle = panel.Children.OfType<ToggleButton>().FirstOrDefault();

            if (toggle == null)
                throw new Exception("no togglebutton was found as child from panel.");

            // A 20-pixel toggle with the default tolerance of 5 gives 25.
            return toggle.ActualHeight + GetHeaderToleranceHeight(expander);
        }

        private static void RegistEvents(Expander expander)
        {
            if (expander == null)
                throw new ArgumentNullException(nameof(expander));

            var grid = GetParentGrid(expander);
            if (grid == null)
                throw new Exception("grid is null.");

            // With neither index set, nothing is hooked, not even Unloaded.
            if (-1 == GetGridColumnIndex(expander) &&
                -1 == GetGridRowIndex(expander))
                return;

            // Invalid indexes throw here, during Loaded, before any handler is attached.
            CheckGridIndexs(expander, grid);

            expander.Expanded += OnExpanded;
            expander.Collapsed += OnCollapsed;
            expander.SizeChanged += OnSizeChanged;

            expander.Unloaded += OnExpanderUnloaded;
        }

        private static void OnExpanderUnloaded(object sender, RoutedEventArgs e)
        {
            UnregistEvents((Expander) sender);
        }

        private static void UnregistEvents(Expander expander)
        {
            if (expander == null)
                throw new ArgumentNullException(nameof(expander));

            var grid = GetParentGrid(expander);
            if (grid == null)
                throw new Exception("grid is null.");

            if (-1 == GetGridColumnIndex(expander) &&
                -1 == GetGridRowIndex(expander))
                return;

            // Loaded stays hooked, so a later reload hooks these handlers again through
            // RegistEvents.
            expander.Expanded -= OnExpanded;
            expander.Collapsed -= OnCollapsed;
            expander.SizeChanged -= OnSizeChanged;

            expander.Unloaded -= OnExpanderUnloaded;
        }
    }
}
