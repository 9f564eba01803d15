/*
 * Shows a list of catalog groupings with a bindable selected index. Setting Groupings shows the
 * whole control only when there are at least two groupings, and it selects the pre-selected
 * grouping. The constructor also hooks the list's size-changed and loaded events to
 * UpdateGroupingAreaVisibility. That method hides the list area when any text block inside it is
 * larger than its parent.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Controls
{
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details;
    using Cyravex.Windows;

    /// <summary>
    /// Interaktionslogik für CatalogGrouping.xaml
    /// </summary>
    public partial class CatalogGrouping : UserControl
    {
        public CatalogGrouping()
        {
            this.InitializeComponent();
            // Both handlers rerun the size check, because render sizes are only meaningful after
            // layout: loading gives the first check and each resize repeats it.
            this.ListBox_GroupingArea.RegistControlEvent(
                SizeChangedEvent,
                () =>
                    {
                        UpdateGroupingAreaVisibility(this.ListBox_GroupingArea);
                    },
                true);

            this.ListBox_GroupingArea.RegistControlEvent(
                LoadedEvent,
                () =>
                    {
                        UpdateGroupingAreaVisibility(this.ListBox_GroupingArea);
                    },
                true);
        }

        /// <summary>
        /// Starts as null. Each newly assigned collection runs OnGroupingsPropertyChanged, but
        /// adding or removing items within the same collection instance does not.
        /// </summary>
        public static readonly DependencyProperty GroupingsProperty = DependencyProperty.Register("Groupings", typeof(IEnumerable), typeof(CatalogGrouping), new PropertyMetadata(null, OnGroupingsPropertyChanged));

        public IEnumerable Groupings
        {
            get
            {
                return (IEnumerable)GetValue(GroupingsProperty);
            }
            set
            {
                SetValue(GroupingsProperty, value);
            }
        }

        /// <summary>
        /// Defaults to -1 and binds two-way by default, so the index written by
        /// SetOptionalPreSelection flows back to the bound source.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(CatalogGrouping), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));

        [System.ComponentModel.Bindable(true)]
        public int SelectedIndex
        {
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
            set
            {
                SetValue(SelectedIndexProperty, value);
            }
        }

        private static void OnGroupingsPropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var groupingControl = depObject as CatalogGrouping;
            if (groupingControl == null)
            {
                return;
            }

            var visibility = Visibility.Collapsed;
            var groupings = args.NewValue as IEnumerable;
            if (groupings != null)
            {
                // no groupings -> separate element
                var count = 0;
                // Counting stops at the second item, since visibility needs more than one
                // grouping. Zero or one grouping leaves the control collapsed.
                foreach (object item in groupings)
                {
                    count++;
                    if (count > 1)
                    {
                        visibility = Visibility.Visible;
                        break;
                    }
                }

                // This runs even for zero or one grouping, so SelectedIndex becomes 0 then too. A
                // null collection skips it and leaves the index unchanged.
                groupingControl.SetOptionalPreSelection(groupings);
            }

            groupingControl.Visibility = visibility;
        }

        private void SetOptionalPreSelection(IEnumerable groupings)
        {
            var i = -1;
            // Selects the index of the first pre-selected catalog item; for [A, B(pre-selected),
            // C] the index is 1. Items that are not a CatalogItemViewModel still advance the
            // counter.
            foreach (var groupingItem in groupings)
            {
                i++;
                var catalogItem = groupingItem as CatalogItemViewModel;
                if (catalogItem == null || !catalogItem.IsPreSelect)
                {
                    continue;
                }

                this.SelectedIndex = i;
                return;
            }

            // Without a pre-selected item the first grouping is chosen, even when the collection
            // is empty.
            this.SelectedIndex = 0;
        }

        private static void UpdateGroupingAreaVisibility(UIElement groupingArea)
        {
            var targetTextBlocks = groupingArea.FindChildren<TextBlock>().ToList();
            if (!targetTextBlocks.Any())
            {
                return;
            }

            // Pairs each text block's render size with the size of its nearest FrameworkElement
            // parent. One block larger than its parent in either dimension hides the area, e.g.
            // width 120 inside a parent of width 100.
            var hideArea = targetTextBlocks.Select(target => new { target, targetSize = target.RenderSize })
                .Select(a => new { a, targetParentSize = a.target.TryFindParent<FrameworkElement>()?.RenderSize })
                .Where(a => a.targetParentSize.Value.Width < a.a.targetSize.Width || a.targetParentSize.Value.Height < a.a.targetSize.Height)
                .Select(a => a.a.targetSize)
                .Any();

            groupingArea.Visibility = hideArea ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
