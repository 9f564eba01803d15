/*
 * A draggable thumb that marks itself selected when the left mouse button is released over it, and
 * reports each assignment to IsSelected through Selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.Thumbs
{
    public class SelectableMoveThumb : MoveThumb, ISelectable
    {
        public event Action<ISelectable> Selected;

        public static readonly DependencyProperty IsSelectedProperty
            = DependencyProperty.Register(
                nameof(IsSelected), typeof(bool), typeof(SelectableMoveThumb), new UIPropertyMetadata(false));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set
            {
                SetValue(IsSelectedProperty, value);
                // Fires on every assignment, even false or an unchanged value; bindings or direct
                // SetValue calls skip it.
                Selected?.Invoke(this);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            IsSelected = true;
            // Cleared after the base call so the release still bubbles up to parent elements.
            e.Handled = false;
        }
    }
}
