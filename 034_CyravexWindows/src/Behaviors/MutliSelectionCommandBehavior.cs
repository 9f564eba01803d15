/*
 * Runs an ICommand attached to a Selector control each time its selection changes, passing the
 * selected items as the parameter. Setting the property subscribes SelectionChanged and Unloaded
 * handlers. Unloading swaps them for a Loaded handler, and loading swaps them back. Each
 * subscription is preceded by a removal, so no handler is registered twice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class MutliSelectionCommandBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command"
            , typeof(ICommand)
            , typeof(MutliSelectionCommandBehavior)
            , new PropertyMetadata(OnMutliSelectionCommandChanged));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void OnMutliSelectionCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // attach the handlers
            var behavior = d as Selector;
            // Non-Selector targets keep the stored value but never run the command.
            if (behavior == null) return;
            // Removing before adding keeps a single subscription when the command is reassigned; a
            // null command still subscribes, and OnSelectionChanged then returns early.
            behavior.SelectionChanged -= OnSelectionChanged;
            behavior.SelectionChanged += OnSelectionChanged;

            behavior.Unloaded -= OnUnloaded;
            behavior.Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Only ListBox, including ListView, and DataGrid supply a selection list; other selectors
        /// such as ComboBox get a new empty ArrayList.
        /// </summary>
        private static IList GetSelectedItems(object selectedItemsOwner)
        {
            if (selectedItemsOwner is ListBox)
                return ((ListBox)selectedItemsOwner).SelectedItems;
            if (selectedItemsOwner is DataGrid)
                return ((DataGrid)selectedItemsOwner).SelectedItems;
            return new ArrayList(); ;
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = GetSelectedItems(sender);
            var d = sender as DependencyObject;
            if (d == null) return;
            var command = GetCommand(d);
            if (command == null) return;
            // The list is passed as returned, without copying, so it reflects the control's
            // current selection.
            var paramter = selectedItems;
            // If CanExecute returns false, this selection change is dropped without retry.
            if (command.CanExecute(paramter))
            {
                command.Execute(paramter);
            }
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // After unloading, the handlers stay detached until the control is loaded again.
            var behavior = sender as Selector;
            if (behavior == null) return;
            behavior.SelectionChanged -= OnSelectionChanged;
            behavior.Unloaded -= OnUnloaded;
            behavior.Loaded -= OnLoaded;
            behavior.Loaded += OnLoaded;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var behavior = sender as Selector;
            if (behavior == null) return;
            // Loaded is dropped so it handles only the first load after each unload; OnUnloaded
            // adds it again.
            behavior.Loaded -= OnLoaded;
            behavior.SelectionChanged -= OnSelectionChanged;
            behavior.SelectionChanged += OnSelectionChanged;
            behavior.Unloaded -= OnUnloaded;
            behavior.Unloaded += OnUnloaded;
        }
    }
}
