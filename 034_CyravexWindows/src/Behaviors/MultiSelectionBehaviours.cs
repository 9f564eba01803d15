/*
 * Two independent attached properties mirror a ListBox or MultiSelector selection into a
 * view-model list. MultiSelectionList is one-way: whenever the ListBox selection changes,
 * OnSyncSelectedItems clears the bound list and refills it from SelectedItems. Unloaded and Loaded
 * handlers detach and reattach that subscription. SynchronizedSelectedItems instead keeps a
 * private SynchronizationManager on the element, which pairs the control's SelectedItems with the
 * bound list in a TwoListSynchronizer that is stopped before a new list is taken on.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyravex.Windows.Behaviors
{
    public static class MultiSelectionBehaviours
    {
        public static readonly DependencyProperty MultiSelectionListProperty =
                                DependencyProperty.RegisterAttached(
                                "MultiSelectionList",
                                typeof(IList),
                                typeof(MultiSelectionBehaviours),
                                new PropertyMetadata(null, OnInitializeMultiSelectionList));

        public static readonly DependencyProperty SynchronizedSelectedItems = DependencyProperty.RegisterAttached(
            "SynchronizedSelectedItems", typeof(IList), typeof(MultiSelectionBehaviours),
            new PropertyMetadata(null, OnSynchronizedSelectedItemsChanged));

        /// <summary>
        /// Private attached property holding one SynchronizationManager per control, so the static
        /// change callback can find and stop the running synchronizer when the bound list is
        /// replaced.
        /// </summary>
        private static readonly DependencyProperty SynchronizationManagerProperty = DependencyProperty.RegisterAttached(
            "SynchronizationManager", typeof(SynchronizationManager), typeof(MultiSelectionBehaviours));

        public static IList GetMultiSelectionList(DependencyObject dependencyObject)
        {
            return (IList)dependencyObject.GetValue(MultiSelectionListProperty);
        }
        private static SynchronizationManager GetSynchronizationManager(DependencyObject dependencyObject)
        {
            return (SynchronizationManager)dependencyObject.GetValue(SynchronizationManagerProperty);
        }
        public static IList GetSynchronizedSelectedItems(DependencyObject dependencyObject)
        {
            return (IList)dependencyObject.GetValue(SynchronizedSelectedItems);
        }
        public static void SetMultiSelectionList(DependencyObject dependencyObject, IList value)
        {
            dependencyObject.SetValue(MultiSelectionListProperty, value);
        }
        private static void SetSynchronizationManager(DependencyObject dependencyObject, SynchronizationManager value)
        {
            dependencyObject.SetValue(SynchronizationManagerProperty, value);
        }
        public static void SetSynchronizedSelectedItems(DependencyObject dependencyObject, IList value)
        {
            dependencyObject.SetValue(SynchronizedSelectedItems, value);
        }

        /// <summary>
        /// Copies the current selection at once, so the bound list is filled even before the first
        /// SelectionChanged, then keeps it in step. A sender that is not a ListBox is ignored.
        /// </summary>
        private static void OnInitializeMultiSelectionList(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null)
            {
                OnSyncSelectedItems(listBox, null);
                listBox.SelectionChanged += OnSyncSelectedItems;

                // Unloaded removes both handlers, and Loaded attaches them again.
                listBox.Unloaded += UnregistEvents;
            }
        }

        /// <summary>
        /// The old manager is stopped and cleared before a new one is built, so a replaced list is
        /// no longer linked to the selection. After that clearing, the lookup below finds no
        /// manager and a fresh one is created for the new list.
        /// </summary>
        private static void OnSynchronizedSelectedItemsChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                GetSynchronizationManager(dependencyObject).StopSynchronizing();
                SetSynchronizationManager(dependencyObject, null);
            }
            var newList = e.NewValue as IList;
            var multiSelector = dependencyObject as Selector;
            if (newList != null && multiSelector != null)
            {
                var mgr = GetSynchronizationManager(dependencyObject);
                if (mgr == null)
                {
                    mgr = new SynchronizationManager(multiSelector);
                    SetSynchronizationManager(dependencyObject, mgr);
                }
                mgr.StartSynchronizingList();
            }
        }

        /// <summary>
        /// On unload only the selection handler is dropped. Loaded is removed before being added,
        /// so repeated unloads leave a single Loaded handler.
        /// </summary>
        private static void UnregistEvents(object sender, RoutedEventArgs e)
        {
            var listbox = sender as ListBox;
            if (listbox == null)
                return;
            listbox.SelectionChanged -= OnSyncSelectedItems;

            listbox.Unloaded -= UnregistEvents;
            listbox.Loaded -= RegistEvents;
            listbox.Loaded += RegistEvents;
        }

        /// <summary>
        /// Each handler is removed before it is added, which keeps one subscription no matter how
        /// often Loaded fires. The list is not refilled here, so selection changes made while
        /// unloaded reach it only with the next SelectionChanged.
        /// </summary>
        private static void RegistEvents(object sender, RoutedEventArgs e)
        {
            var listbox = sender as ListBox;
            if (listbox == null)
                return;
            listbox.Loaded -= RegistEvents;
            listbox.SelectionChanged -= OnSyncSelectedItems;
            listbox.SelectionChanged += OnSyncSelectedItems;
            listbox.Unloaded -= UnregistEvents;
            listbox.Unloaded += UnregistEvents;
        }

        /// <summary>
        /// Rebuilds the whole target list on every change rather than applying the added and
        /// removed items: with three items selected, the list is cleared and receives those three
        /// again in SelectedItems order. The event args are unused, which lets
        /// OnInitializeMultiSelectionList call it with null.
        /// </summary>
        private static void OnSyncSelectedItems(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            var listbox = sender as ListBox;

            if (listbox == null)
                return;

            var list = GetMultiSelectionList(listbox);
            if (list == null)
                return;
            list.Clear();

            if (listbox.SelectedItems != null)
            {
                for (int i = 0; i < listbox.SelectedItems.Count; i++)
                {
                    list.Add(listbox.SelectedItems[i]);
                }
            }
        }
        private class SynchronizationManager
        {
            private readonly Selector _multiSelector;
            private TwoListSynchronizer _synchronizer;
            internal SynchronizationManager(Selector selector)
            {
                _multiSelector = selector;
            }
            /// <summary>
            /// A MultiSelector such as DataGrid or a ListBox is accepted; any other Selector, for
            /// example a ComboBox, makes StartSynchronizingList throw InvalidOperationException.
            /// </summary>
            private static IList GetSelectedItemsCollection(Selector selector)
            {
                if (selector is MultiSelector)
                    return ((MultiSelector)selector).SelectedItems;
                if (selector is ListBox)
                    return ((ListBox)selector).SelectedItems;
                throw new System.InvalidOperationException("Target object has no SelectedItems property to bind.");
            }
            /// <summary>
            /// Reads the bound list from the attached property at call time; if it is null, no
            /// synchronizer is created.
            /// </summary>
            public void StartSynchronizingList()
            {
                var dependency = GetSynchronizedSelectedItems(_multiSelector);
                if (dependency != null)
                {
                    _synchronizer = new TwoListSynchronizer(
                        GetSelectedItemsCollection(_multiSelector),
                        dependency);
                    _synchronizer.StartSynchronizing();
                }
            }
            public void StopSynchronizing()
            {
                _synchronizer.StopSynchronizing();
            }
        }
    }
}
