/*
 * List box item that turns a plain click on an already selected item into a reselect: the press is
 * swallowed and flagged, and on release the item deselects itself and hands its DataContext to the
 * parent MultiSelectionListBox as its SelectedItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.ListBox
{
    public class MultiSelectionListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Set only when a press was swallowed; the release handler reads it and resets it.
        /// </summary>
        private bool _mouseWasDownAndSelected;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                base.OnPreviewMouseLeftButtonDown(e);
                return;
            }

            if (!IsSelected)
            {
                base.OnPreviewMouseLeftButtonDown(e);
                return;
            }

            // These are exact matches, so Ctrl and Shift held together match neither and fall
            // through to the swallowed path.
            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
            {
                base.OnPreviewMouseLeftButtonDown(e);
                return;
            }

            e.Handled = true;
            _mouseWasDownAndSelected = true;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (IsSelected && _mouseWasDownAndSelected)
            {
                IsSelected = false;
                _mouseWasDownAndSelected = false;

                var parentListBox = DependencyObjectHelper.TryFindParent<MultiSelectionListBox>(this);
                // If no parent is found, the data context is null or the item is disabled, the
                // item simply stays deselected.
                if (parentListBox != null && DataContext != null && IsEnabled)
                {
                    parentListBox.SelectedItem = DataContext;
                }
            }

            base.OnMouseLeftButtonUp(e);
        }
    }
}
