/*
 * Attached properties that change how scrolling reaches, moves or is blocked for elements inside a
 * ScrollViewer. Each property's change callback attaches handlers to the element, its selection
 * events or a ScrollViewer, and those handlers do the work on later wheel, load, unload, selection
 * and scroll events. The wheel, selection and ScrollTarget properties subscribe only on a
 * false-to-true or null-to-value change and unsubscribe on the reverse change. FixContent keeps
 * each element's resting margin in the shared FixContentMargin dictionary. MultiFlexiScroll stores
 * its unsubscribe action on the element, so the old handler is removed before a new one is added.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Controls.TreeViews;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// All members are static; the state lives in attached property values, the static dictionary
    /// and the closures registered as event handlers.
    /// </summary>
    public class ScrollParentBehavior
    {
        /// <summary>
        /// Holds the margin each pinned element had when FixContent was set. The entry is written
        /// on set and removed on the element's Unloaded; a scroll with no movement that reaches an
        /// element without an entry leaves its margin as it is.
        /// </summary>
        private static readonly Dictionary<FrameworkElement, Thickness> FixContentMargin = new Dictionary
            <FrameworkElement, Thickness> ( );

        /// <summary>
        /// Held on the element while MultiFlexiScroll is true; removes the ScrollChanged handler
        /// registered for it.
        /// </summary>
        private static readonly DependencyProperty MultiFlexiScrollDetachProperty =
            DependencyProperty.RegisterAttached (
                "MultiFlexiScrollDetach",
                typeof (Action),
                typeof (ScrollParentBehavior)
                );

        /// <summary>
        /// When set to true, waits for the element's Loaded event and then disables both scroll
        /// bars of the ScrollViewer that TryFindParent returns, restoring the earlier visibilities
        /// on Unloaded. Setting it back to false undoes nothing already applied.
        /// </summary>
        public static readonly DependencyProperty DisableScrollParentProperty =
            DependencyProperty.RegisterAttached (
                "DisableScrollParent",
                typeof (bool),
                typeof (ScrollParentBehavior),
                new PropertyMetadata (
                    false,
                    OnDisableScrollParentPropertyChanged
                    )
                );

        /// <summary>
        /// When true, translates the element vertically on each ScrollChanged of its ScrollViewer
        /// so that it follows the viewport; OnMultiFlexiScrolling chooses between the two placement
        /// cases.
        /// </summary>
        public static readonly DependencyProperty MultiFlexiScrollProperty =
            DependencyProperty.RegisterAttached (
                "MultiFlexiScroll",
                typeof (bool),
                typeof (ScrollParentBehavior),
                new PropertyMetadata (
                    false,
                    OnMultiFlexiScrollPropertyChanged
                    )
                );

        /// <summary>
        /// The element's mouse wheel scrolls this ScrollViewer instead. No default is given, so the
        /// value starts as null and the first non-null value subscribes the wheel handler.
        /// </summary>
        public static readonly DependencyProperty ScrollTargetProperty =
            DependencyProperty.RegisterAttached (
                "ScrollTarget",
                typeof (ScrollViewer),
                typeof (ScrollParentBehavior),
                new UIPropertyMetadata (
                    OnScrollTargetPropertyChanged
                    )
                );

        /// <summary>
        /// When true, the mouse wheel over the element scrolls the ScrollViewer that TryFindParent
        /// returns, and that viewer is looked up again on every wheel event.
        /// </summary>
        public static readonly DependencyProperty SearchScrollViewerProperty =
            DependencyProperty.RegisterAttached (
                "SearchScrollViewer",
                typeof (bool),
                typeof (ScrollParentBehavior),
                new PropertyMetadata (
                    OnSearchScrollViewerPropertyChanged
                    )
                );

        /// <summary>
        /// Brings the selected item into view for ListBox, DataGrid and TreeViewItem. Any other
        /// element type throws whenever the value changes, including a change to false.
        /// </summary>
        public static readonly DependencyProperty ScrollToSelectedItemProperty =
            DependencyProperty.RegisterAttached (
                "ScrollToSelectedItem",
                typeof (bool),
                typeof (ScrollParentBehavior),
                new PropertyMetadata (
                    false,
                    OnScrollToSelectedItemProperyChanged
                    )
                );

        /// <summary>
        /// Names the ScrollViewer whose scrolling moves the element's margin by the scroll offset.
        /// The element's margin at set time is stored as its resting margin.
        /// </summary>
        public static readonly DependencyProperty FixContentProperty =
            DependencyProperty.RegisterAttached (
                "FixContent",
                typeof (ScrollViewer),
                typeof (ScrollParentBehavior),
                new PropertyMetadata (
                    default (ScrollViewer),
                    OnFixContentPropertyChanged
                    )
                );

        /// <summary>
        /// Used by both the Loaded and the Unloaded path of DisableScrollParent: it disables both
        /// bars on load and writes the saved visibilities back on unload. A null viewer is ignored.
        /// </summary>
        private static void ChangeScrollParentBehavior (
            ScrollViewer target,
            ScrollBarVisibility horizontalScrollBarVisibility,
            ScrollBarVisibility verticalScrollBarVisibility)
            {
                if ( target == null )
                    {
                        return;
                    }


                target.HorizontalScrollBarVisibility = horizontalScrollBarVisibility;
                target.VerticalScrollBarVisibility = verticalScrollBarVisibility;
            }

        public static bool GetDisableScrollParent (DependencyObject obj)
            {
                return ( bool ) obj.GetValue (DisableScrollParentProperty);
            }

        public static ScrollViewer GetFixContent (DependencyObject obj)
            {
                return ( ScrollViewer ) obj.GetValue (FixContentProperty);
            }

        public static bool GetMultiFlexiScroll (DependencyObject obj)
            {
                return ( bool ) obj.GetValue (MultiFlexiScrollProperty);
            }

        public static ScrollViewer GetScrollTarget (DependencyObject obj)
            {
                return ( ScrollViewer ) obj.GetValue (ScrollTargetProperty);
            }

        public static bool GetScrollToSelectedItem (DependencyObject obj)
            {
                return ( bool ) obj.GetValue (ScrollToSelectedItemProperty);
            }

        public static bool GetSearchScrollViewer (DependencyObject obj)
            {
                return ( bool ) obj.GetValue (SearchScrollViewerProperty);
            }

        /// <summary>
        /// Only a non-null SelectedItem is scrolled to, so clearing the selection leaves the grid
        /// where it is.
        /// </summary>
        private static void OnDataGridSelectionChanged (object sender, SelectionChangedEventArgs e)
            {
                var dataGrid = sender as DataGrid;


                if ( dataGrid?.SelectedItem == null )
                    {
                        return;
                    }


                dataGrid.ScrollIntoView (dataGrid.SelectedItem);
            }

        private static void OnDisableScrollParentLoaded (FrameworkElement sourceElement)
            {
                var parentScrollViewer = sourceElement.TryFindParent<ScrollViewer> ( );


                if ( parentScrollViewer == null )
                    {
                        return;
                    }


                // The current visibilities are read before they are set to Disabled; reading them
                // afterwards would make the Unloaded handler restore Disabled.
                var defaultHorizontalScrollBarVisibility = parentScrollViewer.HorizontalScrollBarVisibility;
                var defaultVerticalScrollBarVisibility = parentScrollViewer.VerticalScrollBarVisibility;

                // The Unloaded handler closes over this viewer and the two saved values, so it
                // restores exactly what was read here.
                sourceElement.RegistControlEvent (
                    FrameworkElement.UnloadedEvent,
                    ( ) => ChangeScrollParentBehavior (
                        parentScrollViewer,
                        defaultHorizontalScrollBarVisibility,
                        defaultVerticalScrollBarVisibility
                        ),
                    true
                    );
                ChangeScrollParentBehavior (
                    parentScrollViewer,
                    ScrollBarVisibility.Disabled,
                    ScrollBarVisibility.Disabled
                    );
            }

        private static void OnDisableScrollParentPropertyChanged (
            DependencyObject depObject,
            DependencyPropertyChangedEventArgs args)
            {
                var sourceElement = depObject as FrameworkElement;


                if ( sourceElement == null )
                    {
                        return;
                    }


                // The new value is parsed from its string form: a boxed true gives "True" and
                // parses to true, while null gives a null string, fails to parse and ends the
                // method.
                var resultParse = bool.TryParse (
                    args.NewValue?.ToString ( ),
                    out var boolResult
                    );


                if ( !resultParse )
                    {
                        return;
                    }


                // Only a change to true subscribes. A change to false returns here and leaves any
                // earlier Loaded and Unloaded registrations in place.
                if ( !boolResult )
                    {
                        return;
                    }


                // The parent is searched at Loaded rather than now, because the element is in the
                // visual tree by the time Loaded is raised.
                sourceElement.RegistControlEvent (
                    FrameworkElement.LoadedEvent,
                    ( ) => OnDisableScrollParentLoaded (sourceElement),
                    true
                    );
            }

        private static void OnFixContentPropertyChanged (
            DependencyObject depObject,
            DependencyPropertyChangedEventArgs args)
            {
                var sourceElement = depObject as FrameworkElement;


                if ( sourceElement == null )
                    {
                        return;
                    }


                // A null or non-ScrollViewer value returns before any registration, so clearing
                // FixContent leaves the earlier handlers and the stored margin in place.
                var scrollViewer = args.NewValue as ScrollViewer;


                if ( scrollViewer == null )
                    {
                        return;
                    }


                // The margin is stored before any scrolling moves it, so this is the value the
                // scroll handler restores when a scroll reports no movement.
                FixContentMargin.SetKeyValue (
                    sourceElement,
                    sourceElement.Margin
                    );

                sourceElement.RegistControlEvent (
                    FrameworkElement.UnloadedEvent,
                    ( ) => FixContentMargin.Remove (sourceElement),
                    true
                    );

                // The handler casts its arguments with as, so SetFixContentOnScroll throws
                // ArgumentNullException if they are not ScrollChangedEventArgs.
                scrollViewer.RegistControlEvent (
                    ScrollViewer.ScrollChangedEvent.Name,
                    ( sender, e ) => SetFixContentOnScroll (
                        e as ScrollChangedEventArgs,
                        sourceElement
                        ),
                    true
                    );
            }

        private static void OnListBoxSelectionChanged (object sender, SelectionChangedEventArgs e)
            {
                var listBox = sender as ListBox;


                if ( listBox?.SelectedItem == null )
                    {
                        return;
                    }


                listBox.ScrollIntoView (listBox.SelectedItem);
            }

        private static void OnMultiFlexiScrolling (
            ScrollViewer scrollViewer,
            FrameworkElement frameworkElement)
            {
                if ( scrollViewer == null )
                    {
                        throw new ArgumentNullException (nameof (scrollViewer));
                    }


                if ( frameworkElement == null )
                    {
                        throw new ArgumentNullException (nameof (frameworkElement));
                    }


                // The previous translation is removed first, so when TranslateGreaterElement
                // returns early the element is left untranslated rather than at its last position.
                TranslateElement (
                    frameworkElement,
                    null
                    );


                // Example: an element 100 high in a viewport 300 high takes the smaller branch and
                // is shifted down by VerticalOffset. Heights of 300 or more, equal included, take
                // the greater branch.
                if ( frameworkElement.ActualHeight < scrollViewer.ViewportHeight )
                    {
                        TranslateSmallerElement (
                            scrollViewer,
                            frameworkElement
                            );
                    }
                else
                    {
                        TranslateGreaterElement (
                            scrollViewer,
                            frameworkElement
                            );
                    }
            }

        private static void OnMultiFlexiScrollPropertyChanged (
            DependencyObject depObject,
            DependencyPropertyChangedEventArgs args)
            {
                var frameworkElement = depObject as FrameworkElement;

                // Any handler from an earlier true value is removed and its translation cleared
                // before the new value is handled, so turning the property off or on again never
                // leaves two handlers on a viewer.
                var detach = frameworkElement?.GetValue (MultiFlexiScrollDetachProperty) as Action;
                if ( detach != null )
                    {
                        detach ( );
                        frameworkElement.ClearValue (MultiFlexiScrollDetachProperty);
                        TranslateElement (frameworkElement, null);
                    }

                // A false value stops here, after the cleanup above.
                if ( !( bool ) args.NewValue )
                    {
                        return;
                    }

                var scrollViewer = frameworkElement?.TryFindParent<ScrollViewer> ( );


                if ( scrollViewer == null )
                    {
                        return;
                    }

                // The viewer is fixed when the property turns true. If the element later sits
                // under another viewer, this handler still follows the first one until the
                // property changes.
                ScrollChangedEventHandler handler = ( sender, e ) => OnMultiFlexiScrolling (
                        scrollViewer,
                        frameworkElement
                        );
                scrollViewer.ScrollChanged += handler;
                // The unsubscribe action is stored on the element, so the next change of the
                // property removes exactly this handler instance.
                frameworkElement.SetValue (
                    MultiFlexiScrollDetachProperty,
                    ( Action ) ( ( ) => scrollViewer.ScrollChanged -= handler )
                    );
            }

        private static void OnPreviewMouseWheel (object sender, System.Windows.Input.MouseWheelEventArgs e)
            {
                var sourceElement = sender as FrameworkElement;


                if ( sourceElement == null )
                    {
                        return;
                    }


                // The target is read from the attached property on each event, so moving
                // ScrollTarget from one viewer to another needs no resubscription.
                var scrollTarget = GetScrollTarget (sourceElement);


                if ( scrollTarget == null )
                    {
                        return;
                    }


                // Delta is positive when the wheel turns away from the user, so subtracting it
                // scrolls up. Example: an offset of 400 and one notch with Delta 120 gives 280.
                // The event is not marked Handled, so it keeps routing.
                var scrollNewVerticalOffset = scrollTarget.VerticalOffset - e.Delta;

                scrollTarget.ScrollToVerticalOffset (scrollNewVerticalOffset);
            }

        private static void OnPreviewMouseWheelBySearchScrollViewer (
            object sender,
            System.Windows.Input.MouseWheelEventArgs e)
            {
                var sourceElement = sender as FrameworkElement;
                var scrollTarget = ( sender is FrameworkElement ) ? sourceElement.TryFindParent<ScrollViewer> ( ) : null;


                if ( scrollTarget == null )
                    {
                        return;
                    }


                // This uses the same offset arithmetic as OnPreviewMouseWheel, but the viewer
                // comes from TryFindParent on every wheel event instead of from ScrollTarget.
                var scrollNewVerticalOffset = scrollTarget.VerticalOffset - e.Delta;

                scrollTarget.ScrollToVerticalOffset (scrollNewVerticalOffset);
            }

        private static void OnScrollTargetPropertyChanged (
            DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
            {
                var panel = depObj as FrameworkElement;


                if ( panel == null )
                    {
                        return;
                    }


                // Only the null-to-value and value-to-null changes touch the subscription.
                // Switching between two viewers keeps the single existing handler, which reads the
                // current target each time.
                if ( ( e.NewValue != null ) && ( e.OldValue == null ) )
                    {
                        panel.PreviewMouseWheel += OnPreviewMouseWheel;
                    }
                else if ( ( e.NewValue == null ) && ( e.OldValue != null ) )
                    {
                        panel.PreviewMouseWheel -= OnPreviewMouseWheel;
                    }
            }

        private static void OnScrollToSelectedItemProperyChanged (
            DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
            {
                if ( depObj is ListBox )
                    {
                        RegistListBoxEvents (
                            depObj as ListBox,
                            e
                            );
                    }
                else if ( depObj is TreeViewItem )
                    {
                        RegistTreeViewItemEvents (
                            depObj as TreeViewItem,
                            e
                            );
                    }
                else if ( depObj is DataGrid )
                    {
                        RegistDataGridEvents (
                            depObj as DataGrid,
                            e
                            );
                    }
                else if ( depObj is SelectedTreeView )
                    {
                        // SelectedTreeView rejects this property with an exception naming the
                        // property and the control.
                        throw new Exception (
                            "user dependency property 'ScrollToSelectedItem'" +
                            $" of control '{nameof (SelectedTreeView)}'"
                            );
                    }
                else
                    {
                        throw new NotImplementedException ("No implementation for depObj");
                    }
            }

        private static void OnSearchScrollViewerPropertyChanged (
            DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
            {
                var sourceElement = depObj as FrameworkElement;


                if ( sourceElement == null )
                    {
                        return;
                    }


                var newState = (bool) e.NewValue;
                var oldState = (bool) e.OldValue;


                // Subscribes only on false-to-true and unsubscribes only on true-to-false, so the
                // static handler is added at most once.
                if ( ( newState ) && ( !oldState ) )
                    {
                        sourceElement.PreviewMouseWheel += OnPreviewMouseWheelBySearchScrollViewer;
                    }
                else if ( ( !newState ) && ( oldState ) )
                    {
                        sourceElement.PreviewMouseWheel -= OnPreviewMouseWheelBySearchScrollViewer;
                    }
            }

        private static void OnTreeViewItemSelectionChanged (object sender, RoutedEventArgs e)
            {
                var treeItem = sender as TreeViewItem;


                if ( treeItem == null )
                    {
                        return;
                    }


                // Selected is a bubbling routed event, so the selection of a descendant item also
                // reaches this handler with sender set to this item; the IsSelected check ignores
                // those.
                if ( !treeItem.IsSelected )
                    {
                        return;
                    }


                // This item and each ancestor TreeViewItem are expanded first, so the item is
                // visible before BringIntoView scrolls to it.
                SetExpanderState (
                    treeItem,
                    true
                    );
                treeItem.BringIntoView ( );
            }

        private static void RegistDataGridEvents (DataGrid dataGrid, DependencyPropertyChangedEventArgs args)
            {
                if ( dataGrid == null )
                    {
                        return;
                    }


                var newState = (bool) args.NewValue;
                var oldState = (bool) args.OldValue;


                // Subscribes only on false-to-true and unsubscribes only on true-to-false, so
                // repeated changes keep at most one subscription. The ListBox and TreeViewItem
                // versions below follow the same rule.
                if ( ( newState ) && ( !oldState ) )
                    {
                        dataGrid.SelectionChanged += OnDataGridSelectionChanged;
                    }
                else if ( ( !newState ) && ( oldState ) )
                    {
                        dataGrid.SelectionChanged -= OnDataGridSelectionChanged;
                    }
            }

        private static void RegistListBoxEvents (ListBox listBox, DependencyPropertyChangedEventArgs args)
            {
                if ( listBox == null )
                    {
                        return;
                    }


                var newState = (bool) args.NewValue;
                var oldState = (bool) args.OldValue;


                if ( ( newState ) && ( !oldState ) )
                    {
                        listBox.SelectionChanged += OnListBoxSelectionChanged;
                    }
                else if ( ( !newState ) && ( oldState ) )
                    {
                        listBox.SelectionChanged -= OnListBoxSelectionChanged;
                    }
            }

        private static void RegistTreeViewItemEvents (
            TreeViewItem treeViewItem,
            DependencyPropertyChangedEventArgs args)
            {
                if ( treeViewItem == null )
                    {
                        return;
                    }


                var newState = (bool) args.NewValue;
                var oldState = (bool) args.OldValue;


                if ( ( newState ) && ( !oldState ) )
                    {
                        treeViewItem.Selected += OnTreeViewItemSelectionChanged;
                    }
                else if ( ( !newState ) && ( oldState ) )
                    {
                        treeViewItem.Selected -= OnTreeViewItemSelectionChanged;
                    }
            }

        public static void SetDisableScrollParent (DependencyObject obj, bool value)
            {
                obj.SetValue (
                    DisableScrollParentProperty,
                    value
                    );
            }

        private static void SetExpanderState (TreeViewItem treeItem, bool expanderState)
            {
                if ( treeItem == null )
                    {
                        return;
                    }


                // expanderState is applied to the item itself, and the recursion then walks upward
                // through TryFindParent<TreeViewItem> until that returns null.
                treeItem.IsExpanded = expanderState;
                SetExpanderState (
                    treeItem.TryFindParent<TreeViewItem> ( ),
                    expanderState
                    );
            }

        public static void SetFixContent (DependencyObject obj, ScrollViewer value)
            {
                obj.SetValue (
                    FixContentProperty,
                    value
                    );
            }

        private static void SetFixContentOnScroll (ScrollChangedEventArgs args, FrameworkElement fixContent)
            {
                if ( args == null )
                    {
                        throw new ArgumentNullException (nameof (args));
                    }


                if ( fixContent == null )
                    {
                        throw new ArgumentNullException (nameof (fixContent));
                    }


                var margin = fixContent.Margin;


                // Any non-zero change counts as movement; NaN fails both comparisons and counts as
                // no change. Example: scrolling down to offset 80 sets Top to 80, so an element
                // whose resting Top is 0 stays where it was in the viewport.
                if ( ( 0.0d > args.VerticalChange ) || ( 0.0d < args.VerticalChange ) )
                    {
                        margin.Top = args.VerticalOffset;
                    }
                else if ( ( 0.0d > args.HorizontalOffset ) || ( 0.0d < args.HorizontalOffset ) )
                    {
                        // This branch tests HorizontalOffset, not a change, so when there is no
                        // vertical change and the view is scrolled sideways, Left is set to the
                        // offset.
                        margin.Left = args.HorizontalOffset;
                    }
                else if ( !FixContentMargin.TryGetValue (fixContent, out margin) )
                    {
                        // Unloaded has removed the entry; the margin stays as it is.
                        return;
                    }


                // Thickness is a struct, so the edits above change only the local copy and take
                // effect only through this assignment.
                fixContent.Margin = margin;
            }

        public static void SetMultiFlexiScroll (DependencyObject obj, bool value)
            {
                obj.SetValue (
                    MultiFlexiScrollProperty,
                    value
                    );
            }

        public static void SetScrollTarget (DependencyObject obj, ScrollViewer value)
            {
                obj.SetValue (
                    ScrollTargetProperty,
                    value
                    );
            }

        public static void SetScrollToSelectedItem (DependencyObject obj, bool value)
            {
                obj.SetValue (
                    ScrollToSelectedItemProperty,
                    value
                    );
            }

        public static void SetSearchScrollViewer (DependencyObject obj, bool value)
            {
                obj.SetValue (
                    SearchScrollViewerProperty,
                    value
                    );
            }

        private static void TranslateElement (UIElement element, Transform transform)
            {
                // Invoke runs the change synchronously on the element's dispatcher thread, and
                // UpdateLayout forces a layout pass before returning. A null transform removes any
                // translation.
                element.Dispatcher.Invoke (
                    ( ) =>
                        {
                            element.RenderTransform = transform;
                            element.UpdateLayout ( );
                        }
                    );
            }

        private static void TranslateGreaterElement (
            ScrollViewer scrollViewer,
            FrameworkElement frameworkElement)
            {
                // Example: ActualHeight 500, VerticalOffset 250 and ViewportHeight 300 give a
                // newPosition of 550, and the element is shifted by 50 so its bottom meets the
                // viewport bottom. At offset 100 newPosition is 400, which is under 500, so the
                // method returns and the element scrolls with the content.
                var newPosition = scrollViewer.VerticalOffset + scrollViewer.ViewportHeight;


                if ( frameworkElement.ActualHeight > newPosition )
                    {
                        return;
                    }


                var newElementPosition = newPosition - frameworkElement.ActualHeight;

                TranslateElement (
                    frameworkElement,
                    new TranslateTransform (
                        0.0d,
                        newElementPosition
                        )
                    );
            }

        private static void TranslateSmallerElement (
            ScrollViewer scrollViewer,
            FrameworkElement frameworkElement)
            {
                // Shifting by VerticalOffset keeps the element's top where it sits at offset 0; at
                // offset 50 the element moves down 50.
                TranslateElement (
                    frameworkElement,
                    new TranslateTransform (
                        0.0d,
                        scrollViewer.VerticalOffset
                        )
                    );
            }
    }
}
